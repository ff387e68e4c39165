/*
 * Detail screen for an existing record, built with the record's model and the index it had in the
 * list. Submit validates the model and edits it through the service; delete asks for confirmation
 * and then removes the record by Guid. Each success sends a message that carries this view model,
 * whose Iterator the list uses to find the row, then shows a dialog and goes back.
 */
using PoutryApps.Models;
using PoutryApps.Views;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class EnterHouseDisinfectionDetailViewModel : EnterHouseDisinfectionBaseViewModel
    {
        public EnterHouseDisinfectionDetailViewModel(Page page, EnterHouseDisinfectionModel enterHouseDisinfectionModel, Int32 iterator) : base(page, enterHouseDisinfectionModel, iterator)
        {
        }

        public ICommand SubmitCommand => new Command(OnUpdateAsync);

        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdateAsync()
        {
            try
            {
                // If validation fails or there is no connection, the method ends without sending a
                // message, and the finally block resets IsBusy.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _enterHouseDisinfectionService.EditEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel);

                    // Sent only after the service call has returned. An exception skips the
                    // message and the navigation and goes to the exception handler.
                    MessagingCenter.Send<EnterHouseDisinfectionDetailViewModel, EnterHouseDisinfectionModel>(this, "EnterHouseDisinfectionEdited", EnterHouseDisinfectionModel);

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

        private async void OnDelete()
        {
            try
            {
                // If the user declines, the result is false and nothing is deleted.
                bool result = await _dialogService.ConfirmDialog(
                _languageService.GetString("str_DeleteConfirmation"),
                _languageService.GetString("str_Yes"),
                _languageService.GetString("str_No"));

                if (result && EnterHouseDisinfectionModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Deletion is keyed only on the model's Guid.
                    await _enterHouseDisinfectionService.DeleteEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel.Guid);

                    MessagingCenter.Send<EnterHouseDisinfectionDetailViewModel, EnterHouseDisinfectionModel>(this, "EnterHouseDisinfectionDeleted", EnterHouseDisinfectionModel);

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
