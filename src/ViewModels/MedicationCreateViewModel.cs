/*
 * Creates a new medication from the form. The submit command validates the input, sends the model
 * to the service and stores the returned Guid. It then announces the addition with a
 * "MedicationAdded" message, shows a confirmation and empties the form for the next entry.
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
    public class MedicationCreateViewModel : MedicationBaseViewModel
    {
        public MedicationCreateViewModel(Page page) : base(page)
        {
        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // Validation runs and shows its dialogs first; if the device is offline after
                // that, nothing else happens and no message appears.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var medicationResult = await _medicationService.CreateMedicationAsync(MedicationModel);
                    Guid = medicationResult.Guid;
                    // Listeners receive the saved instance. ClearForm swaps in a new model before
                    // blanking the fields, so this instance keeps its values.
                    MessagingCenter.Send(this, "MedicationAdded", MedicationModel);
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
                // Runs on every path, including failed validation, being offline and exceptions.
                IsBusy = false;
            }
        }

        private void ClearForm()
        {
            // The new model comes first, and the setters that follow then write empty strings into
            // it, refreshing the bound fields.
            MedicationModel = new MedicationModel();
            IsVaccine = false;
            TypeOfMedication = string.Empty;
            MedicationName = string.Empty;
            MainIngredient = string.Empty;
            Company = string.Empty;
        }
    }
}
