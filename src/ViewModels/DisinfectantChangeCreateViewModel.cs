/*
 * Saves a new disinfectant change entered in the shared form. After validation and a connectivity
 * check, it creates the record through the service and stores the returned guid on the model. It
 * then broadcasts the model with the DisinfectantChangeAdded message so list view models can
 * insert it, confirms with a dialog and resets the form.
 */
using Newtonsoft.Json;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class DisinfectantChangeCreateViewModel : DisinfectantChangeBaseViewModel
    {
        public DisinfectantChangeCreateViewModel(Page page) : base(page)
        {
        }

        #region Ui Commands

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        #endregion

        #region Methods

        private async void OnCreateAsync()
        {
            try
            {
                // Validation dialogs appear before connectivity is checked. When offline, nothing
                // is saved and no message is shown.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var response = await _disinfectantChangeService.CreateDisinfectantChangeAsync(DisinfectantChangeModel);

                    Guid = response.Guid;

                    // The model is sent after its guid has been set from the response, so
                    // listeners receive the saved identity.
                    MessagingCenter.Send(this, "DisinfectantChangeAdded", DisinfectantChangeModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                                                    _languageService.GetString("str_DataSaved"),
                                                    "Ok");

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
            // The event date is kept across the reset, and the new model starts with the selected
            // farm house's guid. Only the lot fields and the door flag go back to defaults.
            var date = EventDate;

            DisinfectantChangeModel = new DisinfectantChangeModel(SelectedFarmHouse.HouseGuid);

            EventDate = date;
            DisinfectantLotGuid = string.Empty;
            DisinfectantLotNumber = string.Empty;
            DisinfectantName = string.Empty;
            DisinfectantLotNumber = string.Empty;
            SelectedDisinfectantLot = null;
            IsAtHouseDoor = false;
        }
        #endregion
    }
}
