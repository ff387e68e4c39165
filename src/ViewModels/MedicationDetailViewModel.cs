/*
 * Edits or deletes an existing medication, which is passed in together with its position in the
 * list. After a successful update or delete it sends "MedicationEdited" or "MedicationDeleted"
 * with the model, so the list can patch itself at that position. It then shows a confirmation and
 * navigates back. If the device is offline, or the user declines the delete, the commands do
 * nothing further.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;

namespace PoutryApps.ViewModels
{
    public class MedicationDetailViewModel : MedicationBaseViewModel
    {
        public MedicationDetailViewModel(Page page, MedicationModel medicationModel, int iterator)
          : base(page, medicationModel, iterator)
        {
        }

        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdateAsync()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _medicationService.EditMedicationAsync(MedicationModel);
                    // The receiving list uses this sender's Iterator to find the row to replace,
                    // so the index must still match the list's order.
                    MessagingCenter.Send(this, "MedicationEdited", MedicationModel);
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

        private async void OnDelete()
        {
            try
            {
                // The confirmation is asked before the null and connection checks, so the dialog
                // appears even when the device is offline.
                if(await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"),
                                                      _languageService.GetString("str_Yes"), 
                                                      _languageService.GetString("str_No")) && MedicationModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _medicationService.DeleteMedicationAsync(MedicationModel.Guid);
                    MessagingCenter.Send(this, "MedicationDeleted", MedicationModel);
                    // The delete path reuses the same "data saved" text as its success message.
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
