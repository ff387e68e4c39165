/*
 * Edits or deletes one disinfectant change record from a detail page. The page is built with the
 * record and an iterator value, and both are handed to the base class. Both actions use the base
 * class's services. After the service call succeeds, each action sends the model over
 * MessagingCenter so other view models can react, shows a success dialog and navigates back. Work
 * runs only when the connection service reports a connection, and busy state is reset in finally
 * whether the call succeeds or throws.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Disinfectant.DisinfectantChange
{
    public class DisinfectantChangeDetailViewModel : DisinfectantChangeBaseViewModel
    {
        public DisinfectantChangeDetailViewModel(Page page, DisinfectantChangeModel disinfectantChangeModel, int iterator) : base(page, disinfectantChangeModel, iterator)
        { }

        /// <summary>
        /// Each read of the property builds a new Command that wraps the handler.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        /// <summary>
        /// The handler is async void because it is a command target, so every exception is caught
        /// inside it; none can reach the command's caller.
        /// </summary>
        private async void OnUpdateAsync()
        {
            try
            {
                // IsModelValid is awaited before the connection check, so it runs even when
                // offline. With no connection nothing is saved and no message appears.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _disinfectantChangeService.EditDisinfectantChangeAsync(DisinfectantChangeModel);

                    // The message is sent only after the service call returns without throwing, so
                    // subscribers hear only of accepted edits.
                    MessagingCenter.Send(this, "DisinfectantChangeEdited", DisinfectantChangeModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();
                }

            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // This also runs when validation failed and IsBusy was never set; it only resets
                // the flag.
                IsBusy = false;
            }
        }

        private async void OnDelete()
        {
            try
            {
                bool answer = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"),
                    _languageService.GetString("str_Yes"),
                    _languageService.GetString("str_No"));

                // All three must hold: the user chose yes, a model exists, and a connection is
                // reported. Declining ends the method with no effect.
                if (answer && DisinfectantChangeModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // The delete is keyed only on the model's Guid.
                    await _disinfectantChangeService.DeleteDisinfectantChangeAsync(DisinfectantChangeModel.Guid);

                    MessagingCenter.Send(this, "DisinfectantChangeDeleted", DisinfectantChangeModel);

                    // The success dialog reuses the same "str_DataSaved" text as an edit.
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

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
