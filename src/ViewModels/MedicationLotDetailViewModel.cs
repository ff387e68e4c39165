/*
 * Edits or deletes one medication lot from its detail page. Each command first validates the model
 * or asks the user to confirm, then calls the lot service while a connection exists. It then
 * broadcasts the model through MessagingCenter, shows a success dialog and navigates back. The
 * list page uses the broadcast, and the sender's Iterator, to update the matching row. Exceptions
 * go to the exception handler, and IsBusy is reset in the finally block on every path.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class MedicationLotDetailViewModel : MedicationLotBaseViewModel
    {
        public MedicationLotDetailViewModel(Page page, MedicationLotModel medicationLotModel, int iterator) : base(page, medicationLotModel, iterator)
        {
        }

        /// <summary>
        /// Each get builds a new Command instance that wraps the same handler method.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdateAsync()
        {
            try
            {
                // Validation runs before the connection check, so its failure dialogs appear even
                // offline; a valid model with no connection is neither saved nor reported.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _medicationLotService.EditMedicationLotAsync(MedicationLotModel);
                    // The sender is this view model, so subscribers can read its Iterator to find
                    // which list row to replace.
                    MessagingCenter.Send(this, "MedicationLotEdited", MedicationLotModel);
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
                // Declining the confirmation leaves everything untouched, and IsBusy is still
                // reset in finally.
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No")))
                {
                    if (MedicationLotModel != null && _connectionService.IsConnected)
                    {
                        IsBusy = true;
                        // Deletion needs only the Guid, but the whole model is broadcast
                        // afterwards.
                        await _medicationLotService.DeleteMedicationLotAsync(MedicationLotModel.Guid);
                        MessagingCenter.Send(this, "MedicationLotDeleted", MedicationLotModel);
                        await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                        await _navigationService.GoBackAsync();
                    }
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
