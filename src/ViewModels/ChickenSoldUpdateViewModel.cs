/*
 * Edits or deletes an existing chicken-sold record that was opened from the list together with its
 * list index. Update validates the form, sends the edit to the service, broadcasts
 * "ChickenSoldEdited", confirms and navigates back. Delete first asks for confirmation, then
 * deletes by the record's Guid, broadcasts "ChickenSoldDeleted", confirms and navigates back. The
 * list view uses the index passed to the base constructor to find the row it must change.
 */
using System;
using System.Windows.Input;
using PoutryApps.Models;
using PoutryApps.Services.General;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenSoldUpdateViewModel : ChickenSoldBaseViewModel
    {
        public ChickenSoldUpdateViewModel(Page page, ChickenSoldModel chickenSoldModel, int iterator) : base(page, chickenSoldModel, iterator)
        {
        }
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdateAsync()
        {
            try
            {
                // IsBusy is set before validation here, so it stays true while any validation
                // dialog is open.
                IsBusy = true;
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    await _chickenSoldService.EditChickenSoldAsync(_chickenSoldModel);
                    // The message is sent only after the service call returns; if it throws, the
                    // catch skips the message, the dialog and the navigation.
                    MessagingCenter.Send(this, "ChickenSoldEdited", _chickenSoldModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception exc)
            {
                await _exceptionHandlerService.HandleException(exc);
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
                bool answer = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));
                // A declined dialog, a null model or a missing connection ends the command without
                // calling the service.
                if (answer && _chickenSoldModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // The service is called with only the record's Guid, while subscribers receive
                    // the whole model so they can check its HouseGuid.
                    await _chickenSoldService.DeleteChickenSoldAsync(_chickenSoldModel.Guid);
                    MessagingCenter.Send(this, "ChickenSoldDeleted", _chickenSoldModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception exc)
            {
                await _exceptionHandlerService.HandleException(exc);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
