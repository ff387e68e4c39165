/*
 * Creates a medication lot. Submit validates the form and, when connected, saves the lot through
 * the lot service and records the returned Guid. It then sends "MedicationLotAdded" with the
 * model, shows a confirmation and resets the form.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;

namespace PoutryApps.ViewModels
{
    public class MedicationLotCreateViewModel : MedicationLotBaseViewModel
    {
        public MedicationLotCreateViewModel(Page page) : base(page)
        {
        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;                   
                    var results = await _medicationLotService.CreateMedicationLotAsync(MedicationLotModel);
                    Guid = results.Guid;
                    MessagingCenter.Send(this, "MedicationLotAdded", MedicationLotModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                                                    _languageService.GetString("str_DataSaved"), "Ok");
                    ClearForm();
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

        private void ClearForm()
        {
            // The new model is set first, so the null selection blanks the medication fields in
            // the new model, not the saved one, and LotNumber's setter refreshes the bound field.
            MedicationLotModel = new MedicationLotModel();
            SelectedMedication = null;
            LotNumber = string.Empty;
        }
    }
}
