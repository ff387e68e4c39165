/*
 * Creates a water quality reading. It validates the form, sends the model to the service and
 * copies back the Guid from the server. It then sends "WaterQualityAdded" so list screens can
 * append the reading, confirms with a dialog, and resets the form for another entry while keeping
 * the chosen house.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.ViewModels.WaterQuality
{
    public class WaterQualityCreateViewModel : WaterQualityBaseViewModel
    {
        public ICommand SubmitCommand => new Command(OnCreate);

        public WaterQualityCreateViewModel(Page page) : base(page)
        {
        }

        async void OnCreate()
        {
            try
            {
                // Validation runs first and shows its own dialog. When offline, nothing is saved
                // and no message is shown.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    WaterQualityDto dto = await _waterQualityService.CreateWaterQualityAsync(_waterQuality);
                    // The Guid comes from the returned DTO, so subscribers get a model that can
                    // later be updated or deleted by Guid.
                    _waterQuality.Guid = dto.Guid;
                    // The message is sent before ClearForm replaces _waterQuality, so receivers
                    // hold the saved instance while the form moves on to a new object.
                    MessagingCenter.Send<WaterQualityCreateViewModel, WaterQualityModel>(this, "WaterQualityAdded", _waterQuality);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    this.ClearForm();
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

        void ClearForm()
        {
            // The new model is built with the current HouseGuid so the house stays selected.
            // EventDate is taken from the new model, and only its change notification is raised.
            _waterQuality = new WaterQualityModel(HouseGuid);
            OnPropertyChanged(nameof(EventDate));
            Transparance = null;
            pH = 0;
            Temp = 0;
            Oxy = 0;
            NH4 = string.Empty;
            NH3 = string.Empty;
            NO2 = string.Empty;
            Weather = string.Empty;
            Remark = string.Empty;
            WaterExchange = 0;
            SelectedPeriod = string.Empty;
            // A blank Weather entry matches no code in the list, so the SelectedWeather setter
            // sets the model's Weather to null.
            SelectedWeather = new Enumerations.Weather();
        }
    }
}
