/*
 * Edits or deletes an existing vehicle handed in by the caller. After the service call succeeds,
 * it broadcasts the model as "VehicleEdited" or "VehicleDeleted", shows a confirmation, and
 * navigates back.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class VehicleDetailViewModel : VehicleBaseViewModel
    {
        #region Constructor
        public VehicleDetailViewModel(Page page, VehicleModel vehicleModel, int iterator) : base(page, vehicleModel, iterator)
        {
        }
        #endregion        

        #region Commands
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);
        #endregion        

        #region Private Methods     
        private async void OnUpdateAsync()
        {
            try
            {
                // When offline, a valid form is not submitted and no message is shown.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _vehicleService.EditVehicleAsync(VehicleModel);

                    // The message carries the same VehicleModel instance that was just sent to
                    // EditVehicleAsync.
                    MessagingCenter.Send(this, "VehicleEdited", VehicleModel);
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
                bool shouldDelete = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                // Declining the confirmation, a null model or no connection all leave the vehicle
                // untouched, and no message is sent.
                if (shouldDelete && VehicleModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Deletion goes by Guid only, and the full model is then broadcast so
                    // listeners can find the entry.
                    await _vehicleService.DeleteVehicleAsync(VehicleModel.Guid);

                    MessagingCenter.Send(this, "VehicleDeleted", VehicleModel);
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
