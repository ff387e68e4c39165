/*
 * Edits or deletes one existing chicken-in record opened from the list. The base constructor
 * receives the model copy and its list position, exposed as Iterator. Both actions call the
 * service and then broadcast the model ("ChickenInEdited" or "ChickenInDeleted"). They then show a
 * success dialog and navigate back. The list view model uses the sender's Iterator to replace or
 * remove the matching row.
 */
using PoutryApps.Models;
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenInDetailViewModel : ChickenInBaseViewModel
    {
        /// <summary>
        /// iterator comes from ChickenInList.IndexOf at selection time, so it can be -1; the list's
        /// handlers ignore indexes outside their range.
        /// </summary>
        public ChickenInDetailViewModel(Page page, ChickenInModel chickenInModel, int iterator) : base(page, chickenInModel, iterator)
        {

        }

        public ICommand SubmitCommand => new Command(OnUpdate);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdate()
        {
            try
            {
                var isValid = await IsModelValid();
                // An invalid model or no connection returns without feedback and without touching
                // IsBusy.
                if (!isValid || !_connectionService.IsConnected)
                    return;

                IsBusy = true;
                await _chickenInService.EditChickenInAsync(ChickenInModel);
                // The message is sent only after the service call returns; if the service throws,
                // the list is left unchanged and the page stays open.
                MessagingCenter.Send(this, "ChickenInEdited", ChickenInModel);
                await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                await _navigationService.GoBackAsync();
            }
            catch (Exception exception)
            {
                await _exceptionHandlerService.HandleException(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OnDelete()
        {
            try
            {
                var isConfirmed = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));
                // The confirmation is asked first, so a declined prompt, a null model or a missing
                // connection all leave without any service call.
                if (!isConfirmed || ChickenInModel == null || !_connectionService.IsConnected)
                    return;

                IsBusy = true;
                // Deletion is addressed by Guid only; the rest of the model is sent just in the
                // message.
                await _chickenInService.DeleteChickenInAsync(ChickenInModel.Guid);
                MessagingCenter.Send(this, "ChickenInDeleted", ChickenInModel);
                await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                await _navigationService.GoBackAsync();
            }
            catch (Exception exception)
            {
                await _exceptionHandlerService.HandleException(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
