/*
 * Serves both the create and the detail page of a farm house. The one-argument constructor starts
 * from an empty FarmHouseModel; the other wraps an existing model and its list position. Each
 * bindable property reads and writes straight through to that model and raises its own change
 * notification. The create, edit and close-lot commands all require a live connection; create and
 * edit also need IsModelValid to pass, while close needs a confirmation and CanEndBatch. After a
 * successful service call each sends "FarmHouseAdded", "FarmHouseEdited" or "ChickenLotClosed"
 * with the model, exceptions go to the exception handler, and IsBusy is cleared in finally.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FarmHouseViewModel : BaseViewModel, IModelValidation
    {
        private readonly IFarmHouseService _farmHouseService;

        /// <summary>
        /// The model that every property reads and writes. The create path replaces it with a fresh
        /// instance after each save.
        /// </summary>
        public FarmHouseModel _farmHouseModel;
        public List<string> _schedules;

        /// <summary>
        /// Create FarmHouse constructor that only for Create a new FarmHouse
        /// </summary>
        /// <param name="page">The newly FarmHouseCreateView Page</param>
        public FarmHouseViewModel(Page page) : base(page)
        {
            _farmHouseService = Builders.AppContainer.Resolve<IFarmHouseService>();
            // Both constructors set the same three schedule names exposed through Schedules.
            _schedules = new List<string>() { "Daily", "Weekly", "None" };
            _farmHouseModel = new FarmHouseModel();
        }

        /// <summary>
        /// EditFarmHouse constructor that will edit existing farmHouseModel and delete existing farmHouseModel
        /// </summary>
        /// <param name="page">The newly FarmHouseDetailView Page</param>
        /// <param name="farmHouseModel">FarmHouseModel that would be edited</param>
        public FarmHouseViewModel(Page page, FarmHouseModel farmHouseModel, int iterator) : base(page, iterator)
        {
            _farmHouseService = Builders.AppContainer.Resolve<IFarmHouseService>();
            _schedules = new List<string>() { "Daily", "Weekly", "None" };
            _farmHouseModel = farmHouseModel;
        }

        #region Viewmodel Properties
        public string HouseGuid
        {
            get => _farmHouseModel.HouseGuid;
            set
            {
                _farmHouseModel.HouseGuid = value;
                OnPropertyChanged("HouseGuid");
            }
        }
        public string HouseName
        {
            get => _farmHouseModel.HouseName;
            set
            {
                _farmHouseModel.HouseName = value;
                OnPropertyChanged("HouseName");
            }
        }
        public double Area
        {
            get => _farmHouseModel.Area;
            set
            {
                _farmHouseModel.Area = value;
                OnPropertyChanged("Area");
            }
        }
        public double Deep
        {
            get => _farmHouseModel.Deep;
            set
            {
                _farmHouseModel.Deep = value;
                OnPropertyChanged("Deep");
            }
        }
        public DateTime? StartDate
        {
            get => _farmHouseModel.StartDate;
            set
            {
                _farmHouseModel.StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        public int MaxDaysOldSetting
        {
            get => _farmHouseModel.MaxDaysOldSetting;
            set
            {
                _farmHouseModel.MaxDaysOldSetting = value;
                OnPropertyChanged("MaxDaysOldSetting");
            }
        }
        public int TotalChickenStart
        {
            get => _farmHouseModel.TotalChickenStart;
            set
            {
                _farmHouseModel.TotalChickenStart = value;
                OnPropertyChanged("TotalChickenStart");
            }
        }
        public int TotalChickenSold
        {
            get => _farmHouseModel.TotalChickenSold;
            set
            {
                _farmHouseModel.TotalChickenSold = value;
                OnPropertyChanged("TotalChickenSold");
            }
        }
        /// <summary>
        /// Computed on each read and never stored, e.g. 1000 started and 250 sold gives 750. No
        /// change notification is raised for it when either count changes.
        /// </summary>
        public int TotalChickenEnd => TotalChickenStart - TotalChickenSold;
        /// <summary>
        /// CanEndBatch, LastSoldDate and DaysOld are read-only views of model values; LastSoldDate
        /// reads the model's LastOutDate.
        /// </summary>
        public bool CanEndBatch => _farmHouseModel.CanEndBatch;
        public DateTime? LastSoldDate => _farmHouseModel.LastOutDate;
        public int DaysOld => _farmHouseModel.DaysOld;
        public string SelectedSchedule
        {
            get => _farmHouseModel.Schedule;
            set
            {
                if ("None".Equals(value))
                {
                    _farmHouseModel.Schedule = null;
                }
                _farmHouseModel.Schedule = value;
                OnPropertyChanged("SelectedSchedule");
            }
        }
        public List<string> Schedules { get => _schedules; set { _schedules = value; OnPropertyChanged("Schedules"); } }
        #endregion Viewmodel Properties

        #region Commands
        public ICommand EditCommand { get => new Command(OnEditFarmHouse); }
        public ICommand CreateCommand { get => new Command(OnCreateFarmHouse); }
        public ICommand CloseCommand { get => new Command(OnCloseChickenLot); }
        #endregion Commands

        private async void OnCloseChickenLot(object obj)
        {
            try
            {
                var userMakeSure = await _dialogService
                .ConfirmDialog(_languageService.GetString("str_ChickenLotCloseConfirmation"),
                                _languageService.GetString("str_Yes"),
                                _languageService.GetString("str_No"));

                // Closing proceeds only when the user confirms, a connection exists and the model
                // reports CanEndBatch. Otherwise nothing is sent and the page stays open.
                if (userMakeSure && _connectionService.IsConnected && CanEndBatch)
                {
                    IsBusy = true;
                    await _farmHouseService.CloseChickenLotAsync(HouseGuid);
                    // On receiving this message, the house list view model zeroes the counts and
                    // clears the start date on this same model instance.
                    MessagingCenter.Send(this, "ChickenLotClosed", _farmHouseModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"),
                        "Ok");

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

        /// <summary>
        /// Create new FarmHouse
        /// </summary>
        private async void OnCreateFarmHouse()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var farmHouseDto = await _farmHouseService.CreateFarmHouseAsync(_farmHouseModel);
                    // The returned Guid is written to the model before the message is sent. The
                    // house list finds rows by HouseGuid for later edits and closes, so a missing
                    // Guid would leave them unmatched.
                    _farmHouseModel.HouseGuid = farmHouseDto.Guid;
                    MessagingCenter.Send(this, "FarmHouseAdded", _farmHouseModel);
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
            // The model is replaced first so the setters below write into the new instance. The
            // instance already sent with "FarmHouseAdded" keeps its values.
            _farmHouseModel = new FarmHouseModel();
            this.HouseName = string.Empty;
            this.Area = 0;
            this.Deep = 0;
            this.SelectedSchedule = "None";
        }

        /// <summary>
        /// Edit Selected FarmHouse
        /// </summary>
        private async void OnEditFarmHouse()
        {
            try
            {
                IsBusy = true;
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    await _farmHouseService.EditFarmHouseAsync(_farmHouseModel);
                    // Unlike create, the success dialog comes before the message, so the house
                    // list updates only after the user dismisses it.
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");
                    MessagingCenter.Send(this, "FarmHouseEdited", _farmHouseModel);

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

        /// <summary>
        /// For validation data entried by user
        /// </summary>
        /// <returns>TRUE If All value is correct, else false</returns>
        public async Task<bool> IsModelValid()
        {
            // Checks run in order and stop at the first failure, each showing one dialog: an empty
            // name, then Area at or below zero, then Deep at or below zero. For example, Area 0
            // fails before Deep is examined.
            if (string.IsNullOrEmpty(HouseName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                        _languageService.GetString("str_HouseNameRequired"), "Ok");
                return false;
            }
            if (Area <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                       _languageService.GetString("str_AreaRequired"), "Ok");
                return false;
            }
            if (Deep <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                _languageService.GetString("str_DeepRequired"), "Ok");
                return false;
            }

            return true;
        }
    }
}
