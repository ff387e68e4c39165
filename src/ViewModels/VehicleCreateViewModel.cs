/*
 * Creates a vehicle from the form through the vehicle service and stores the Guid the service
 * returns. It then broadcasts the model as "VehicleAdded", shows a confirmation, and resets the
 * form so another vehicle can be entered.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class VehicleCreateViewModel : VehicleBaseViewModel
    {
        #region Constructor
        public VehicleCreateViewModel(Page page) : base(page)
        {
        }
        #endregion        

        #region Commands
        public ICommand SubmitCommand => new Command(OnCreateAsync);
        #endregion        

        #region Private Methods
        private async void OnCreateAsync()
        {
            try
            {
                // Validation runs first, so its dialogs appear even when offline. When offline, a
                // valid form is not submitted and no message is shown.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var vehicleModel = await _vehicleService.CreateVehicleAsync(VehicleModel);
                    // The returned Guid is written into VehicleModel through the wrapper before
                    // the send, so listeners receive the instance carrying the server's Guid.
                    Guid = vehicleModel.Guid;
                    MessagingCenter.Send(this, "VehicleAdded", VehicleModel);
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

        /// <summary>
        /// A fresh model is swapped in after the message so listeners keep the sent instance. The
        /// chosen type stays picked and goes into the fresh model.
        /// </summary>
        private void ClearForm()
        {
            VehicleModel = new VehicleModel();
            VehicleName = string.Empty;
            SelectedVehicleType = SelectedVehicleType;
        }
        #endregion               
    }
}
