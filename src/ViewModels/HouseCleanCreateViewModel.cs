/*
 * Creates a new house clean record from the form fields of the base view model. It submits the
 * record to the house clean service only when validation passes and the device is online. On
 * success it stores the server's Guid and broadcasts "HouseCleanAdded" so an open list can insert
 * the record. It then shows a confirmation and blanks the form for the next entry, keeping the
 * inspector and event date.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.General;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class HouseCleanCreateViewModel : HouseCleanBaseViewModel
    {
        private readonly ISettingService _settingService;
        public HouseCleanCreateViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
            // Pre-fills the inspector from the farm manager value that
            // LoginViewModel.OnAuthSuccess writes into settings.
            Inspector = _settingService.FarmManagerSetting;
        }

        /// <summary>
        /// The getter builds a new Command on every read, and each one wraps the async void handler
        /// below.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // Validation is awaited before the connection check. When the device is offline
                // this method itself shows nothing and leaves the form as it is.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var response = await _houseCleanService.CreateHouseCleanAsync(HouseCleanModel);
                    // Keeps the identifier that the server returned for the newly created record.
                    Guid = response.Guid;

                    //send house clean to the list, since this house clean was added on server
                    MessagingCenter.Send(this, "HouseCleanAdded", HouseCleanModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    // Runs only after the user dismisses the success dialog, so the saved values
                    // stay visible until then.
                    ClearForm();                    
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                // Runs on every path, including failed validation and handled exceptions, so the
                // busy state never stays set.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Inspector and EventDate are read before HouseCleanModel is replaced and written back
        /// afterwards. This carries them over to the next entry while dosing, checklist, lot, water
        /// amount and note are blanked.
        /// </summary>
        private void ClearForm()
        {
            var inspector = Inspector;
            var eventDate = EventDate;
            HouseCleanModel = new HouseCleanModel(HouseGuid);
            EventDate = eventDate;
            Dosing = string.Empty;
            SelectedHouseCleanChecklist = null;
            SelectedDisinfectantLot = null;
            AmountOfWater = string.Empty;
            Note = string.Empty;
            Inspector = inspector;
        }
    }
}
