/*
 * Holds the shared state and validation for the water quality create and detail screens. Every
 * bound property reads and writes straight through to _waterQuality, so the model that subclasses
 * send to the service is exactly what the form shows. One constructor starts an empty model for
 * creation. The other wraps a supplied model and its list index for editing, and preselects the
 * weather entry that matches the model's stored code. Both constructors fill fixed weather and
 * period choices and load farm houses in the background. IsModelValid checks the required fields
 * in order and shows a dialog for the first one that fails.
 */
using PoutryApps.Models;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Builders;
using PoutryApps.Services.Data;
using PoutryApps.Enumerations;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.WaterQuality
{
    public class WaterQualityBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IWaterQualityService _waterQualityService;
        /// <summary>
        /// This model backs every form property. It is protected so subclasses can send it to the
        /// service or replace it, as the create form does when it clears.
        /// </summary>
        protected WaterQualityModel _waterQuality;
        /// <summary>
        /// A fixed list of choices: Name is for display, and Value is the one-letter code stored in
        /// the model's Weather field.
        /// </summary>
        List<Weather> _weatherList;
        List<string> _periodList;
        Weather _selectedWeather;
        public List<Weather> WeatherList { get => _weatherList; set { _weatherList = value; OnPropertyChanged(nameof(WeatherList)); } }
        public List<string> PeriodList { get => _periodList; set { _periodList = value; OnPropertyChanged(nameof(PeriodList)); } }
        public Weather SelectedWeather { get => _selectedWeather; 
            set 
            { 
                _selectedWeather = value; 
                OnPropertyChanged(nameof(SelectedWeather));
                if (value != null)
                {
                    // The chosen entry's code is looked up by Value in _weatherList and copied
                    // into the model. A value that matches no entry, such as a blank Weather
                    // object, leaves the model's Weather null.
                    _waterQuality.Weather = _weatherList.FirstOrDefault(x => x.Value == value.Value)?.Value;
                }
            }
        }
        public string SelectedPeriod
        {
            // There is no separate backing field here; the model's Period is the only store.
            get => _waterQuality.Period;
            set
            {
                _waterQuality.Period = value;
                OnPropertyChanged(nameof(SelectedPeriod));
            }
        }

        /// <summary>
        /// Overrides the base house identifier so the selected farm house is kept on the model as
        /// FarmHouseGuid.
        /// </summary>
        public override string HouseGuid
        {
            get => _waterQuality.FarmHouseGuid;
            set
            {
                _waterQuality.FarmHouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }
        public DateTime EventDate
        {
            get => _waterQuality.EventDate;
            set
            {
                _waterQuality.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }

        /// <summary>
        /// This field is nullable and optional; IsModelValid does not check it.
        /// </summary>
        public double? Transparance
        {
            get => _waterQuality.Transparance;
            set
            {
                _waterQuality.Transparance = value;
                OnPropertyChanged(nameof(Transparance));
            }
        }

        /// <summary>
        /// pH, Temp and Oxy are non-nullable, so 0 stands for "not entered". IsModelValid rejects
        /// any value of 0 or less.
        /// </summary>
        public double pH 
        {
            get => _waterQuality.pH;
            set
            {
                _waterQuality.pH = value;
                OnPropertyChanged(nameof(pH));
            }
        }

        public double Temp
        {
            get => _waterQuality.Temp;
            set
            {
                _waterQuality.Temp = value;
                OnPropertyChanged(nameof(Temp));
            }
        }

        public double Oxy
        {
            get => _waterQuality.Oxy;
            set
            {
                _waterQuality.Oxy = value;
                OnPropertyChanged(nameof(Oxy));
            }
        }

        /// <summary>
        /// The nutrient readings are kept as free text and are not validated.
        /// </summary>
        public string NH4
        {
            get => _waterQuality.NH4;
            set
            {
                _waterQuality.NH4 = value;
                OnPropertyChanged(nameof(NH4));
            }
        }

        public string NH3
        {
            get => _waterQuality.NH3;
            set
            {
                _waterQuality.NH3 = value;
                OnPropertyChanged(nameof(NH3));
            }
        }
        public string NO2
        {
            get => _waterQuality.NO2;
            set
            {
                _waterQuality.NO2 = value;
                OnPropertyChanged(nameof(NO2));
            }
        }
        public string Weather
        {
            get => _waterQuality.Weather;
            set
            {
                _waterQuality.Weather = value;
                OnPropertyChanged(nameof(Weather));
            }
        }
        /// <summary>
        /// This field is nullable and optional; the create form's ClearForm sets it to 0.
        /// </summary>
        public double? WaterExchange
        {
            get => _waterQuality.WaterExchange;
            set
            {
                _waterQuality.WaterExchange = value;
                OnPropertyChanged(nameof(WaterExchange));
            }
        }
        public string Remark
        {
            get => _waterQuality.Remark;
            set
            {
                _waterQuality.Remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }

        public WaterQualityBaseViewModel(Page page) : base(page)
        {
            _waterQualityService = AppContainer.Resolve<IWaterQualityService>();
            // Starts from a new model; HouseGuid is set later through the property.
            _waterQuality = new WaterQualityModel();
            _weatherList = new List<Weather>()
            {
                new Weather() { Name = "Cloudy", Value = "C"},
                new Weather() { Name = "Sunny", Value = "S"},
                new Weather() { Name = "Rainy", Value = "R"},
            };
            _periodList = new List<string>() { "AM", "PM"};
            // Farm houses load in the background, so the constructor returns before they are
            // available.
            Task.Run(async () => { await LoadFarmHouseAsync(); });
        }

        /// <summary>
        /// Edit constructor. The iterator is the model's index on the list screen; it goes to the
        /// base and is later read as Iterator by the list's edit and delete handlers.
        /// </summary>
        public WaterQualityBaseViewModel(Page page, WaterQualityModel waterQualityModel, int iterator) : base(page, iterator)
        {
            _waterQualityService = AppContainer.Resolve<IWaterQualityService>();

            _weatherList = new List<Weather>()
            {
                new Weather() { Name = "Cloudy", Value = "C"},
                new Weather() { Name = "Sunny", Value = "S"},
                new Weather() { Name = "Rainy", Value = "R"},
            };
            _periodList = new List<string>() { "AM", "PM" };
            // The model must be assigned before the weather lookup below reads its Weather code.
            _waterQuality = waterQualityModel;
            // The field is set directly, bypassing the setter, so the model's stored code is not
            // written again. If the code matches no entry, nothing is preselected.
            _selectedWeather = _weatherList.FirstOrDefault(x => x.Value == _waterQuality.Weather);

            Task.Run(async () => { await LoadFarmHouseAsync(); });
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one dialog appears.
        /// For example, an empty period together with pH 0 reports only the period. The result is
        /// true only when every check passes.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(SelectedPeriod)) 
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_PeriodRequired"), "Ok");
                return false; 
            }
            else if (pH <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_pHRequired"), "Ok");
                return false;
            }
            else if (Temp <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_TempRequired"), "Ok");
                return false;
            }
            else if (Oxy <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_OxyRequired"), "Ok");
                return false;
            }
            else if (string.IsNullOrEmpty(Weather))
            {
                // Weather is the model's code, set through SelectedWeather, so a weather picker
                // left unselected fails here.
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_WeatherRequired"), "Ok");
                return false;
            }
                
            return true;
        }
    }
}
