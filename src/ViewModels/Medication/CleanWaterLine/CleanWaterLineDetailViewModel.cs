/*
 * Saves changes to one water-line cleaning or deletes it through the inherited service, then
 * announces the change on MessagingCenter, shows a success dialog and goes back.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Medication.CleanWaterLine
{
    /// <summary>
    /// Edits or deletes one water-line cleaning; Iterator is its row in the list it was opened
    /// from.
    /// </summary>
    public class CleanWaterLineDetailViewModel : CleanWaterLineBaseViewModel
    {
        public CleanWaterLineDetailViewModel(Page page, CleanWaterLineModel cleanWaterLineModel, int iterator) : base(page, cleanWaterLineModel, iterator)
        {
        }

        #region Commands
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);
        #endregion

        #region Private Methods
        /// <summary>
        /// Declared async void because Command takes a plain action; every exception is caught here
        /// and passed to the handler. IsModelValid runs before the connection check, and when
        /// offline nothing is saved and no dialog is shown here.
        /// </summary>
        private async void OnUpdateAsync()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _cleanWaterLineService.EditCleanWaterLineAsync(CleanWaterLineModel);

                    // Sent only after the service call returns, so listeners never hear of an edit
                    // that threw; the payload is the edited model.
                    MessagingCenter.Send(this, "CleanWaterLineEdited", CleanWaterLineModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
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
                // The confirmation comes first; a No, a null model or no connection ends the
                // command with nothing deleted.
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"))
                    && CleanWaterLineModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _cleanWaterLineService.DeleteCleanWaterLineAsync(CleanWaterLineModel.Guid);

                    MessagingCenter.Send(this, "CleanWaterLineDeleted", CleanWaterLineModel);

                    // The delete path reuses the saved-data text of the edit path.
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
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
        #endregion
    }
}
