/*
 * Edit screen for an existing water quality reading. Update first validates and delete first asks
 * for confirmation; both then need a connection and call the service. Each sends a message with
 * this view model and the model, shows a success dialog and navigates back. The list screen
 * subscribes to these "WaterQualityEdited" and "WaterQualityDeleted" messages and uses the
 * sender's Iterator to find the row.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.WaterQuality
{
    public class WaterQualityDetailViewModel : WaterQualityBaseViewModel
    {
        public ICommand SubmitCommand => new Command(OnUpdate);
        public ICommand DeleteCommand => new Command(OnDelete);

        /// <summary>
        /// The list screen passes a clone here, so edits do not touch the list row until the edit
        /// message replaces it.
        /// </summary>
        public WaterQualityDetailViewModel(Page page, WaterQualityModel waterQualityModel, int iterator) : base(page, waterQualityModel, iterator)
        {
        }

        async void OnUpdate()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // The server is updated before any message goes out. If this call throws, no
                    // message is sent and the screen stays open.
                    await _waterQualityService.UpdateWaterQualityAsync(_waterQuality);
                    MessagingCenter.Send<WaterQualityDetailViewModel, WaterQualityModel>(this, "WaterQualityEdited", _waterQuality);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async void OnDelete()
        {
            try
            {
                var isRemove = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                // If the user declines, or the device is offline, nothing changes and no feedback
                // is shown.
                if (isRemove && _waterQuality != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // The reading is deleted on the server by its Guid alone.
                    await _waterQualityService.DeleteWaterQualityAsync(_waterQuality.Guid);
                    // The sender is this view model, so the list can read its Iterator to locate
                    // the row to remove.
                    MessagingCenter.Send<WaterQualityDetailViewModel, WaterQualityModel>(this, "WaterQualityDeleted", _waterQuality);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
