/*
 * Holds one medication-use record for the create and edit pages, exposing each MedicationUseModel
 * field as a property that raises change notifications. Both constructors start a background task
 * that loads the lot list and the use methods. The create path also loads farm houses and selects
 * the first method. The edit path reselects the lot and method whose Guid and Id match the given
 * model. Choosing a lot or method writes its Guid, lot number, name or Id into the model, and
 * IsModelValid checks house, lot, method and dosing in that order.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class MedicationUseBaseViewModel : PoutryAppViewModel, IModelValidation
    {

        /// <summary>
        /// Exposed as protected so derived view models can call the services directly.
        /// </summary>
        protected readonly IMedicationUseService _medicationUseService;
        protected readonly IMedicationLotService _medicationLotService;
        protected readonly IMasterDataService _masterDataService;

        private MedicationUseModel _medicationUseModel;
        private List<MedicationLotModel> _medicationLotList;
        private MedicationLotModel _selectedMedicationLot;
        private List<MedicationUseMethodModel> _medicationUseMethods;
        private MedicationUseMethodModel _selectedMedicationUseMethod;


        public MedicationUseBaseViewModel(Page page) : base(page)
        {
            _medicationUseService = AppContainer.Resolve<IMedicationUseService>();
            _medicationLotService = AppContainer.Resolve<IMedicationLotService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            // An empty model must exist before anything else runs, because every wrapper property
            // reads and writes through MedicationUseModel.
            MedicationUseModel = new MedicationUseModel();

            // The three loads run one after another off the constructor, so the pickers fill in
            // after the page is already built.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await LoadMedicationLotList();
                await LoadMedicationUseMethods();

                if (MedicationUseMethods.Count > 0)
                {
                    // Defaults the picker to the first method; the setter also copies its Id into
                    // the model.
                    SelectedMedicationUseMethod = MedicationUseMethods[0];
                }
            });
        }
        /// <summary>
        /// Used for an existing record; iterator goes to the base, and farm houses are not loaded
        /// on this path.
        /// </summary>
        public MedicationUseBaseViewModel(Page page, MedicationUseModel medicationUseModel, int iterator) : base(page, iterator)
        {
            _medicationUseService = AppContainer.Resolve<IMedicationUseService>();
            _medicationLotService = AppContainer.Resolve<IMedicationLotService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            MedicationUseModel = medicationUseModel;

            Task.Run(async () =>
            {
                await LoadMedicationLotList();
                await LoadMedicationUseMethods();

                // FirstOrDefault yields null when no lot has the model's MedicationLotGuid, and
                // the setter then writes empty strings for the lot Guid, number and name.
                if (MedicationLotList.Count > 0)
                {
                    SelectedMedicationLot = MedicationLotList
                        .FirstOrDefault(f => f.Guid == medicationUseModel.MedicationLotGuid);
                }

                if (MedicationUseMethods.Count > 0)
                {
                    // A missing Id likewise gives null, which sets MedicationUseMethodId to 0.
                    SelectedMedicationUseMethod = MedicationUseMethods
                        .FirstOrDefault(mu => mu.Id == medicationUseModel.MedicationUseMethodId);
                }
            });
        }

        //Properties
        public MedicationUseModel MedicationUseModel
        {
            get { return _medicationUseModel; }
            set
            {
                // No change notification is raised here, so after swapping the model each bound
                // property must be reassigned to refresh the UI, as ClearForm does.
                _medicationUseModel = value;
            }
        }

        public string Guid
        {
            get { return MedicationUseModel.Guid; }
            set
            {
                MedicationUseModel.Guid = value;
                OnPropertyChanged("Guid");
            }
        }

        /// <summary>
        /// Overrides the base property so the house is read from and stored in the medication-use
        /// model.
        /// </summary>
        public override string HouseGuid
        {
            get { return MedicationUseModel.HouseGuid; }
            set
            {
                MedicationUseModel.HouseGuid = value;
                OnPropertyChanged("HouseGuid");
            }
        }

        public string MedicationLotGuid
        {
            get { return MedicationUseModel.MedicationLotGuid; }
            set
            {
                MedicationUseModel.MedicationLotGuid = value;
                OnPropertyChanged("MedicationLotGuid");
            }
        }

        public DateTime EventDate
        {
            get { return MedicationUseModel.EventDate; }
            set
            {
                MedicationUseModel.EventDate = value;
                OnPropertyChanged("EventDate");
            }
        }

        public int UsingPeriod_Days
        {
            get { return MedicationUseModel.UsingPeriod_Days; }
            set
            {
                MedicationUseModel.UsingPeriod_Days = value;
                OnPropertyChanged("UsingPeriod_Days");
            }
        }

        public string AmountOfWater
        {
            get { return MedicationUseModel.AmountOfWater; }
            set
            {
                MedicationUseModel.AmountOfWater = value;
                OnPropertyChanged("AmountOfWater");
            }
        }

        public int MedicationUseMethodId
        {
            get { return MedicationUseModel.MedicationUseMethodId; }
            set
            {
                MedicationUseModel.MedicationUseMethodId = value;
                OnPropertyChanged("MedicationUseMethodId");
            }
        }

        public string ResponsiblePerson
        {
            get { return MedicationUseModel.ResponsiblePerson; }
            set
            {
                MedicationUseModel.ResponsiblePerson = value;
                OnPropertyChanged("ResponsiblePerson");
            }
        }

        public string MedicationName
        {
            get { return MedicationUseModel.MedicationName; }
            set
            {
                MedicationUseModel.MedicationName = value;
                OnPropertyChanged("MedicationName");
            }
        }

        public string MedicationLotNumber
        {
            get { return MedicationUseModel.MedicationLotNumber; }
            set
            {
                MedicationUseModel.MedicationLotNumber = value;
                OnPropertyChanged("MedicationLotNumber");
            }
        }

        public bool CanEdit
        {
            get { return MedicationUseModel.CanEdit; }
            set
            {
                MedicationUseModel.CanEdit = value;
                OnPropertyChanged("CanEdit");
            }
        }

        public string Dosing
        {
            get { return MedicationUseModel.Dosing; }
            set
            {
                MedicationUseModel.Dosing = value;
                OnPropertyChanged("Dosing");
            }
        }

        public List<MedicationLotModel> MedicationLotList
        {
            get { return _medicationLotList; }
            set
            {
                _medicationLotList = value;
                OnPropertyChanged("MedicationLotList");
            }
        }

        public MedicationLotModel SelectedMedicationLot
        {
            get { return _selectedMedicationLot; }
            set
            {
                _selectedMedicationLot = value;

                // Picking a lot copies its Guid, lot number and medication name into the model.
                // Clearing it writes empty strings, so validation then reports the lot as missing.
                if (value != null)
                {
                    MedicationLotGuid = value.Guid;
                    MedicationLotNumber = value.LotNumber;
                    MedicationName = value.MedicationName;
                }
                else
                {
                    MedicationLotGuid = string.Empty;
                    MedicationLotNumber = string.Empty;
                    MedicationName = string.Empty;
                }

                OnPropertyChanged("SelectedMedicationLot");
            }
        }

        public List<MedicationUseMethodModel> MedicationUseMethods
        {
            get { return _medicationUseMethods; }
            set
            {
                _medicationUseMethods = value;
                OnPropertyChanged("MedicationUseMethods");
            }
        }

        public MedicationUseMethodModel SelectedMedicationUseMethod
        {
            get { return _selectedMedicationUseMethod; }
            set
            {
                // Setting the current method again changes nothing; setting null writes Id 0,
                // which IsModelValid rejects.
                if (_selectedMedicationUseMethod != value)
                {
                    _selectedMedicationUseMethod = value;

                    OnPropertyChanged("SelectedMedicationUseMethod");
                    if (value != null)
                    {
                        MedicationUseMethodId = value.Id;
                    }
                    else
                    {
                        MedicationUseMethodId = 0;
                    }
                }
            }
        }

        public async Task<bool> IsModelValid()
        {
            // Checks stop at the first failure, so only one dialog appears; for example, with a
            // house chosen but no lot, the user sees only the lot-empty message.
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }
            else if (string.IsNullOrEmpty(MedicationLotGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_MedicationLotEmpty"), "Ok");
                return false;
            }
            else if (MedicationUseMethodId <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_MedicationUseMethodEmpty"), "Ok");
                return false;
            }
            else if (string.IsNullOrEmpty(Dosing))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_MedicationDosinEmpty"), "Ok");
                return false;
            }
            return true;
        }

        /// <summary>
        /// On failure the exception handler runs and MedicationLotList keeps its previous value.
        /// IsBusy is cleared after each load, not after the whole startup sequence.
        /// </summary>
        private async Task LoadMedicationLotList()
        {
            try
            {
                IsBusy = true;
                MedicationLotList = await _medicationLotService.GetMedicationLotsAsync();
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
        /// Same pattern as the lot load, filling MedicationUseMethods from the master-data service.
        /// </summary>
        private async Task LoadMedicationUseMethods()
        {
            try
            {
                IsBusy = true;
                MedicationUseMethods = await _masterDataService.GetMedicationUseMethodsAsync();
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
    }
}
