/*
 * Saves changes to one medication use or deletes it through the inherited service. On success it
 * posts MedicationUseEdited or MedicationUseDeleted with the model, confirms with a dialog and
 * navigates back.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Medication.MedicationUse
{
    /// <summary>
    /// Edits or deletes one medication use; Iterator is its row in the list it was opened
    /// from.
    /// </summary>
    public class MedicationUseDetailViewModel : MedicationUseBaseViewModel
    {
        public MedicationUseDetailViewModel(Page page, MedicationUseModel medicationUseModel, int iterator) : base(page, medicationUseModel, iterator)
        {
        }

        #region Commands
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);
        #endregion

        #region Private Methods
        /// <summary>
        /// Runs as async void from SubmitCommand, so all exceptions end in the handler. IsBusy is
        /// reset in finally on every path, including an invalid or offline attempt that did
        /// nothing.
        /// </summary>
        private async void OnUpdateAsync()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _medicationUseService.EditMedicationUseAsync(MedicationUseModel);

                    // Posted after the edit call completes; a failed edit jumps to the catch and
                    // sends no message.
                    MessagingCenter.Send(this, "MedicationUseEdited", MedicationUseModel);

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
                // Asked before the null and connection checks, so the user confirms even when the
                // delete cannot run offline.
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"))
                    && MedicationUseModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Deletes by the model's Guid alone, while the message below carries the whole
                    // model.
                    await _medicationUseService.DeleteMedicationUseAsync(MedicationUseModel.Guid);

                    MessagingCenter.Send(this, "MedicationUseDeleted", MedicationUseModel);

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
