/*
 * Keeps one house clean record in HouseCleanModel and exposes its fields for binding, each setter
 * raising a change notice under the property's own name. Both constructors resolve the house
 * clean, disinfectant lot and master data services from AppContainer. They then start loading on a
 * pool thread without awaiting it, so the lists arrive later through the DisinfectantLots and
 * HouseCleanChecklists notices. The create constructor starts from an empty model and also calls
 * LoadFarmHouseAsync. The edit constructor keeps the model it is given and reselects its stored
 * lot and checklist entry once both lists are loaded. IsModelValid requires a farm house and a
 * checklist entry, but not a lot.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Shared state and validation of the house clean create and detail screens; the bound
    /// properties write straight through to HouseCleanModel.
    /// </summary>
    public class HouseCleanBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        #region Fields
        /// <summary>
        /// Set only in the constructors; protected so derived view models reach the same instances.
        /// </summary>
        protected readonly IHouseCleanService _houseCleanService;
        protected readonly IDisinfectantLotService _disinfectantLotService;
        protected readonly IMasterDataService _masterDataService;

        private List<DisinfectantLotModel> _disinfectantLots;
        private DisinfectantLotModel _selectedDisinfectantLot;
        private List<HouseCleanChecklistModel> _houseCleanChecklists;
        private HouseCleanChecklistModel _selectedHouseCleanChecklist;
        #endregion

        #region Constructors
        public HouseCleanBaseViewModel(Page page) : base(page)
        {
            _houseCleanService = AppContainer.Resolve<IHouseCleanService>();
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();

            // Must exist before any bound property is read, since every getter and setter below
            // dereferences HouseCleanModel.
            HouseCleanModel = new HouseCleanModel();

            // Not awaited: the constructor returns at once and the three loads run one after
            // another on a pool thread. Each loader catches its own errors, so a failed lot load
            // still lets the checklists load.
            Task.Run(async () =>
            {
                await LoadDisinfectantLots();
                await LoadHouseCleanChecklists();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// The given model becomes HouseCleanModel; iterator is only passed to the base
        /// constructor.
        /// </summary>
        public HouseCleanBaseViewModel(Page page, HouseCleanModel houseCleanModel, int iterator) : base(page, iterator)
        {
            _houseCleanService = AppContainer.Resolve<IHouseCleanService>();
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();

            HouseCleanModel = houseCleanModel;

            // The stored lot and checklist entry are selected again once their lists are in; a
            // lot that no longer exists leaves the record without one.
            Task.Run(async () =>
            {
                await LoadDisinfectantLots();
                await LoadHouseCleanChecklists();

                // A load that threw leaves the list null, and an empty list has nothing to match.
                // In both cases the setter is not called, and the model keeps its stored lot guid,
                // name and number.
                if (DisinfectantLots != null && DisinfectantLots.Count > 0)
                {
                    SelectedDisinfectantLot = DisinfectantLots.FirstOrDefault(d => d.Guid == houseCleanModel.DisinfectantLotGuid);
                }

                if (HouseCleanChecklists != null && HouseCleanChecklists.Count > 0)
                {
                    // No match gives null, which sets the model's checklist id to 0 and its name
                    // to null, so IsModelValid then rejects the record until another entry is
                    // chosen.
                    SelectedHouseCleanChecklist = HouseCleanChecklists.FirstOrDefault(c => c.Id == houseCleanModel.HouseCleanChecklistId);
                }
            });
        }
        #endregion

        #region Properties
        public HouseCleanModel HouseCleanModel { get; set; }

        public string Guid
        {
            get => HouseCleanModel.Guid;
            set
            {
                HouseCleanModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        /// <summary>
        /// Overrides the base property, so code in the base type that reads or sets HouseGuid goes
        /// through the model too.
        /// </summary>
        public override string HouseGuid
        {
            get => HouseCleanModel.HouseGuid;
            set
            {
                HouseCleanModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public DateTime EventDate
        {
            get => HouseCleanModel.EventDate;
            set
            {
                HouseCleanModel.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }

        public string Inspector
        {
            get => HouseCleanModel.Inspector;
            set
            {
                HouseCleanModel.Inspector = value;
                OnPropertyChanged(nameof(Inspector));
            }
        }

        public string Note
        {
            get => HouseCleanModel.Note;
            set
            {
                HouseCleanModel.Note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public string Dosing
        {
            get => HouseCleanModel.Dosing;
            set
            {
                HouseCleanModel.Dosing = value;
                OnPropertyChanged(nameof(Dosing));
            }
        }

        public string AmountOfWater
        {
            get => HouseCleanModel.AmountOfWater;
            set
            {
                HouseCleanModel.AmountOfWater = value;
                OnPropertyChanged(nameof(AmountOfWater));
            }
        }

        /// <summary>
        /// Bound as LotNumber but stored in the model's DisinfectantLotNumber; the lot setter
        /// writes it through this property, so this notice fires too.
        /// </summary>
        public string LotNumber
        {
            get => HouseCleanModel.DisinfectantLotNumber;
            set
            {
                HouseCleanModel.DisinfectantLotNumber = value;
                OnPropertyChanged(nameof(LotNumber));
            }
        }

        public List<DisinfectantLotModel> DisinfectantLots
        {
            get => _disinfectantLots;
            set
            {
                _disinfectantLots = value;
                OnPropertyChanged(nameof(DisinfectantLots));
            }
        }

        /// <summary>
        /// Copies the lot's guid, number and disinfectant name into the model; null clears them,
        /// since a clean may be done without a disinfectant.
        /// </summary>
        public DisinfectantLotModel SelectedDisinfectantLot
        {
            get => _selectedDisinfectantLot;
            set
            {
                _selectedDisinfectantLot = value;
                // Cleared fields become empty strings, not null. Example: picking a lot fills the
                // guid, disinfectant name and number, and RemoveDisinfectantCommand then sets all
                // three to empty.
                HouseCleanModel.DisinfectantLotGuid = value?.Guid ?? string.Empty;
                HouseCleanModel.DisinfectantName = value?.DisinfectantName ?? string.Empty;
                LotNumber = value?.LotNumber ?? string.Empty;
                OnPropertyChanged(nameof(SelectedDisinfectantLot));
            }
        }

        public List<HouseCleanChecklistModel> HouseCleanChecklists
        {
            get => _houseCleanChecklists;
            set
            {
                _houseCleanChecklists = value;
                OnPropertyChanged(nameof(HouseCleanChecklists));
            }
        }

        public HouseCleanChecklistModel SelectedHouseCleanChecklist
        {
            get => _selectedHouseCleanChecklist;
            set
            {
                _selectedHouseCleanChecklist = value;
                // A null choice stores id 0, which the check for an id of zero or less in
                // IsModelValid rejects.
                HouseCleanModel.HouseCleanChecklistId = value?.Id ?? 0;
                HouseCleanModel.HouseCleanChecklistName = value?.Description;
                OnPropertyChanged(nameof(SelectedHouseCleanChecklist));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// A new Command is built on each read; running it goes through the SelectedDisinfectantLot
        /// setter, which clears the lot fields of the model.
        /// </summary>
        public ICommand RemoveDisinfectantCommand => new Command(() => SelectedDisinfectantLot = null);
        #endregion

        #region Methods
        /// <summary>
        /// Checks run in order and stop at the first failure, which shows a localized failure
        /// dialog and returns false; a record without a disinfectant lot still passes.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }

            if (HouseCleanModel.HouseCleanChecklistId <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_HouseDisinfectionChecklistEmpty"), "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsBusy is set before the call and reset in finally. On an error the handler gets the
        /// exception and DisinfectantLots keeps its old value, which is null on the first load.
        /// </summary>
        private async Task LoadDisinfectantLots()
        {
            try
            {
                IsBusy = true;
                DisinfectantLots = await _disinfectantLotService.GetDisinfectantLotsAsync();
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
        /// Same pattern as the lot loader; because the constructors call the two in sequence,
        /// IsBusy briefly turns false between them.
        /// </summary>
        private async Task LoadHouseCleanChecklists()
        {
            try
            {
                IsBusy = true;
                HouseCleanChecklists = await _masterDataService.GetHouseCleanChecklists();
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
