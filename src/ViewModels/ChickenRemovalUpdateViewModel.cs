/*
 * Edits or deletes an existing chicken-removal record passed in by the caller, reusing the base
 * form and its validation. Both commands act only while connected. On success each broadcasts the
 * affected model through MessagingCenter ("ChickenRemovalEdited" or "ChickenRemovalDeleted"),
 * shows a success dialog and navigates back.
 */
using PoutryApps.Models;
using System.Windows.Input;
using System;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenRemovalUpdateViewModel : ChickenRemovalBaseViewModel
    {
        /// <summary>
        /// Hands the record and iterator to the base edit constructor, which loads only the removal
        /// methods and selects the record's stored method.
        /// </summary>
        public ChickenRemovalUpdateViewModel(Page page, ChickenRemovalModel chickenRemovalModel, int iterator) : base(page, chickenRemovalModel, iterator)
        {
            
        }        

        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDeleteAsync);
        
        private async void OnUpdateAsync()
        {
            try
            {
                // If the input is invalid the base dialog shows and the page stays open. If the
                // device is offline the page also stays open, but with no message.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // The model bound to the form is sent as it is, so every field edit already
                    // lives in _chickenRemovalModel.
                    await _chickenRemovalService.EditChickenRemovalAsync(_chickenRemovalModel);

                    MessagingCenter.Send(this, "ChickenRemovalEdited", _chickenRemovalModel);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"),
                        "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OnDeleteAsync()
        {
            try
            {
                // Declining the prompt skips everything, and IsBusy is still reset in finally.
                var confirmation = await _dialogService.ConfirmDialog(
                    _languageService.GetString("str_DeleteConfirmation"), 
                    _languageService.GetString("str_Yes"), 
                    _languageService.GetString("str_No"));

                if (confirmation && _chickenRemovalModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // The service deletes by Guid only, but afterwards the full model, not just
                    // the Guid, is broadcast.
                    await _chickenRemovalService.DeleteChickenRemovalAsync(_chickenRemovalModel.Guid);

                    MessagingCenter.Send(this, "ChickenRemovalDeleted", _chickenRemovalModel);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"),
                        "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
