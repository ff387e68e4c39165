/*
 * Backs the enter-house disinfection create and detail screens. One EnterHouseDisinfectionModel is
 * exposed through write-through properties, and the master checklist is shown as
 * EnterHouseDisinfectionChecklistViewModel items whose IsSelected flags mirror the Ids held in the
 * model's EnterHouseDisinfectionDetails list. Tapping an item goes through
 * SelectedEnterHouseDisinfectionChecklist, which flips the item's flag, adds or removes its Id in
 * that list, and then clears the selection so the same item can be tapped again. The constructors
 * start loading without awaiting it. IsModelValid requires a house and at least one checked item.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class EnterHouseDisinfectionBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IEnterHouseDisinfectionService _enterHouseDisinfectionService;
        protected readonly IMasterDataService _masterDataService;

        private EnterHouseDisinfectionModel _enterHouseDisinfectionModel;
        private ObservableCollection<EnterHouseDisinfectionChecklistViewModel> _enterHouseDisinfectionChecklists;
        private EnterHouseDisinfectionChecklistViewModel _selectedEnterHouseDisinfectionChecklist;

        /// <summary>
        /// For a new record. The checklist loads before the farm houses, and both loads run after
        /// the constructor has returned.
        /// </summary>
        public EnterHouseDisinfectionBaseViewModel(Page page) : base(page)
        {
            _enterHouseDisinfectionService = AppContainer.Resolve<IEnterHouseDisinfectionService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();

            EnterHouseDisinfectionModel = new EnterHouseDisinfectionModel();

            Task.Run(async () =>
            {
                await LoadHouseDisinfectionChecklist();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// For an existing record. Farm houses are not loaded here, so HouseGuid keeps the value
        /// already held in the supplied model.
        /// </summary>
        public EnterHouseDisinfectionBaseViewModel(Page page, EnterHouseDisinfectionModel enterHouseDisinfectionModel, Int32 iterator) : base(page, iterator)
        {
            _enterHouseDisinfectionService = AppContainer.Resolve<IEnterHouseDisinfectionService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();

            EnterHouseDisinfectionModel = enterHouseDisinfectionModel;

            Task.Run(async () =>
            {
                await LoadHouseDisinfectionChecklist();
            });
        }

        /// <summary>
        /// Assigning this raises no change notification. Both constructors set it before starting
        /// the checklist load, which reads its EnterHouseDisinfectionDetails.
        /// </summary>
        public EnterHouseDisinfectionModel EnterHouseDisinfectionModel
        {
            get => _enterHouseDisinfectionModel;
            set => _enterHouseDisinfectionModel = value;
        }

        public String Guid
        {
            get => EnterHouseDisinfectionModel.Guid;
            set
            {
                EnterHouseDisinfectionModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public override String HouseGuid
        {
            get => EnterHouseDisinfectionModel.HouseGuid;
            set
            {
                EnterHouseDisinfectionModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public DateTime EventDate
        {
            get => EnterHouseDisinfectionModel.EventDate;
            set
            {
                EnterHouseDisinfectionModel.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }

        /// <summary>
        /// Holds the Ids of the checked checklist items. The selection setter edits this list in
        /// place, so taps neither call this setter nor raise its PropertyChanged.
        /// </summary>
        public List<Int32> EnterHouseDisinfectionDetails
        {
            get => EnterHouseDisinfectionModel.EnterHouseDisinfectionDetails;
            set
            {
                EnterHouseDisinfectionModel.EnterHouseDisinfectionDetails = value;
                OnPropertyChanged(nameof(EnterHouseDisinfectionDetails));
            }
        }

        public ObservableCollection<EnterHouseDisinfectionChecklistViewModel> EnterHouseDisinfectionChecklists
        {
            get => _enterHouseDisinfectionChecklists;
            set
            {
                _enterHouseDisinfectionChecklists = value;
                OnPropertyChanged(nameof(EnterHouseDisinfectionChecklists));
            }
        }

        /// <summary>
        /// Acts as a tap handler rather than a lasting selection. With details [2, 5], tapping
        /// unchecked item 7 flips it to true, finds no 7 and appends it, giving [2, 5, 7]. Tapping
        /// checked item 5 then flips it to false, finds it at index 1 and removes it, giving [2,
        /// 7]. The inner assignment of null clears the selection and raises the notification.
        /// </summary>
        public EnterHouseDisinfectionChecklistViewModel SelectedEnterHouseDisinfectionChecklist
        {
            get => _selectedEnterHouseDisinfectionChecklist;
            set
            {
                _selectedEnterHouseDisinfectionChecklist = value;

                if (value != null)
                {
                    Int32 foundChecklist = EnterHouseDisinfectionChecklists.IndexOf(value);
                    SelectedEnterHouseDisinfectionChecklist.IsSelected = !_selectedEnterHouseDisinfectionChecklist.IsSelected;
                    // Writing the item back at its own index makes the ObservableCollection raise
                    // a replace notification for that row.
                    EnterHouseDisinfectionChecklists[foundChecklist] = SelectedEnterHouseDisinfectionChecklist;

                    Int32 index = EnterHouseDisinfectionDetails.IndexOf(value.Id);

                    if (index < 0)
                    {
                        EnterHouseDisinfectionDetails.Add(value.Id);
                    } 
                    else
                    {
                        // An Id that is already present and whose item is still selected after the
                        // flip is left alone, so this path adds no duplicate.
                        if (!value.IsSelected)
                        {
                            EnterHouseDisinfectionDetails.RemoveAt(index);
                        }
                    }

                    SelectedEnterHouseDisinfectionChecklist = null;
                }
                OnPropertyChanged(nameof(SelectedEnterHouseDisinfectionChecklist));
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, each showing one localized
        /// dialog.
        /// </summary>
        public async Task<Boolean> IsModelValid()
        {
            if (String.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_FarmHouseNotSelected"),
                    "Ok");
                return false;
            }

            if (EnterHouseDisinfectionDetails.Count == 0)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_HouseDisinfectionChecklistEmpty"),
                    "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the fetched checklist models whose Id appears in EnterHouseDisinfectionDetails,
        /// then copies Id, Description and IsSelected into new item view models, so an existing
        /// record opens with its saved items checked. A null details list or a failed fetch goes to
        /// the exception handler and leaves the collection unchanged.
        /// </summary>
        private async Task LoadHouseDisinfectionChecklist()
        {
            try
            {
                IsBusy = true;

                List<EnterHouseDisinfectionChecklistModel> enterHouseDisinfectionChecklists = await _masterDataService.GetEnterHouseDisinfectionChecklists();

                foreach (Int32 seletedChecklist in EnterHouseDisinfectionDetails)
                {
                    EnterHouseDisinfectionChecklistModel selectedChecklist = enterHouseDisinfectionChecklists.FirstOrDefault(c => c.Id == seletedChecklist);
                    if (selectedChecklist != null)
                    {
                        selectedChecklist.IsSelected = true;
                    }
                }

                List<EnterHouseDisinfectionChecklistViewModel> vmEnterHouseDisinfectionChecklists = enterHouseDisinfectionChecklists.Select(e => new EnterHouseDisinfectionChecklistViewModel
                {
                    Description = e.Description,
                    Id = e.Id,
                    IsSelected = e.IsSelected
                }).ToList();

                EnterHouseDisinfectionChecklists = new ObservableCollection<EnterHouseDisinfectionChecklistViewModel>(vmEnterHouseDisinfectionChecklists);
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

    /// <summary>
    /// Bindable wrapper around an EnterHouseDisinfectionChecklistModel that it creates itself. Each
    /// property writes to that private model and raises PropertyChanged, which refreshes the check
    /// mark after a toggle.
    /// </summary>
    public class EnterHouseDisinfectionChecklistViewModel : BaseViewModel
    {
        private readonly EnterHouseDisinfectionChecklistModel enterHouseDisinfectionChecklistModel;

        public EnterHouseDisinfectionChecklistViewModel()
        {
            enterHouseDisinfectionChecklistModel = new EnterHouseDisinfectionChecklistModel();
        }

        public Int32 Id
        {
            get => enterHouseDisinfectionChecklistModel.Id;
            set
            {
                enterHouseDisinfectionChecklistModel.Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public String Description
        {
            get => enterHouseDisinfectionChecklistModel.Description;
            set
            {
                enterHouseDisinfectionChecklistModel.Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public Boolean IsSelected
        {
            get => enterHouseDisinfectionChecklistModel.IsSelected;
            set
            {
                enterHouseDisinfectionChecklistModel.IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

    }
}
