/*
 * Creates new medication-use records, prefilling the responsible person from the farm manager
 * setting. Submitting validates and saves while connected, stores the Guid returned by the service
 * and broadcasts a MedicationUseAdded message. It then shows a success dialog and resets the form
 * for the next entry. The reset keeps the event date, person, method and farm house.
 */
using PoutryApps.Models;
using PoutryApps.Services.General;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class MedicationUseCreateViewModel : MedicationUseBaseViewModel
    {
        private readonly ISettingService _settingService;
        public MedicationUseCreateViewModel(Page page) : base(page)
        {
            _settingService = Builders.AppContainer.Resolve<ISettingService>();
            ResponsiblePerson = _settingService.FarmManagerSetting;

        }

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // Validation dialogs appear first; when offline, a valid submit does nothing.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var mu = await _medicationUseService.CreateMedicationUseAsync(MedicationUseModel);
                    // Copying the returned Guid means the broadcast model carries the identifier
                    // the service assigned.
                    Guid = mu.Guid;
                    MessagingCenter.Send(this, "MedicationUseAdded", MedicationUseModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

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
            var eventDate = EventDate;
            var responsiblePerson = ResponsiblePerson;
            var mu = SelectedMedicationUseMethod;
            // The method is nulled first because its setter ignores an unchanged value; setting it
            // back after the new model exists writes its Id into that new model.
            SelectedMedicationUseMethod = null;

            // The new model takes the selected farm house's HouseGuid. The fields below are
            // reassigned to raise change notifications, which the MedicationUseModel setter does
            // not do.
            MedicationUseModel = new MedicationUseModel(SelectedFarmHouse.HouseGuid);
            EventDate = eventDate;
            ResponsiblePerson = responsiblePerson;
            SelectedMedicationUseMethod = mu;
            Dosing = string.Empty;
            MedicationLotGuid = string.Empty;
            UsingPeriod_Days = 0;
            AmountOfWater = string.Empty;
            MedicationLotNumber = string.Empty;
            SelectedMedicationLot = null;
        }
    }
}
