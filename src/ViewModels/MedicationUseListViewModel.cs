/*
 * Keeps the list of medication-use entries for the currently selected farm house in step with the
 * server and with the create and detail screens. When built, it loads the farm houses in the
 * background, which also restores the cached selection, and then loads that house's entries. After
 * that, any change of house reloads the list. Messages from the create and detail view models
 * update the list, but only when they concern the current house. Picking an entry opens its detail
 * page.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels.Medication.MedicationUse;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class MedicationUseListViewModel : PoutryAppViewModel
    {
        #region Fields
        private readonly IMedicationUseService _medicationUseService;
        private string _selectedHouseGuid;
        private ObservableCollection<MedicationUseModel> _medicationUseList;
        private MedicationUseModel _selectedMedicationUse;
        #endregion  Fields

        #region Constructors
        public MedicationUseListViewModel(Page page) : base(page)
        {
            _medicationUseService = AppContainer.Resolve<IMedicationUseService>();
            // Each handler first drops messages whose HouseGuid differs from the current house. An
            // added entry is merged into the list locally, while an edit or delete reloads the
            // list from the service.
            MessagingCenter.Subscribe<MedicationUseCreateViewModel, MedicationUseModel>(this, "MedicationUseAdded", (medicationUseViewModel, medicationUseModel) =>
            {
                OnMedicationUseAdded(medicationUseModel);
            });

            MessagingCenter.Subscribe<MedicationUseDetailViewModel, MedicationUseModel>(this, "MedicationUseEdited", (medicationUseViewModel, medicationUseModel) =>
            {
                OnMedicationUseEdited(medicationUseViewModel, medicationUseModel);
            });

            MessagingCenter.Subscribe<MedicationUseDetailViewModel, MedicationUseModel>(this, "MedicationUseDeleted", (medicationUseViewModel, medicationUseModel) =>
            {
                OnMedicationUseDeleted(medicationUseViewModel, medicationUseModel);
            });

            // The handler is attached only after LoadFarmHouseAsync has made its first selection,
            // so that selection does not start an OnRefresh on top of the load done by OnStartup.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }
        #endregion Constructors

        #region Properties       

        public ObservableCollection<MedicationUseModel> MedicationUseList
        {
            get
            {
                return _medicationUseList;
            }
            set
            {
                _medicationUseList = value;
                OnPropertyChanged(nameof(MedicationUseList));
            }
        }
        #endregion  Properties

        #region Commands        
        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);
        #endregion

        #region Public Properties
        /// <summary>
        /// Backed by a plain field and raises no PropertyChanged. The base SelectedFarmHouse setter
        /// writes HouseGuid through this override, so it is the value every filter and load in this
        /// class reads.
        /// </summary>
        public override string HouseGuid { get => _selectedHouseGuid; set { _selectedHouseGuid = value; } }
        public MedicationUseModel SelectedMedicationUse
        {
            get => _selectedMedicationUse;
            set
            {
                _selectedMedicationUse = value;
                OnPropertyChanged(nameof(SelectedMedicationUse));
                // A non-null value opens the detail page. OnItemSelected later sets this back to
                // null, which re-enters the setter but does not navigate again.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }
        #endregion

        #region Private methods        

        private async void OnAddCommand()
        {
            // Taps are ignored while a refresh is running.
            if (IsBusy == false)
            {
                var page = new MedicationUseCreateView();
                await _navigationService.NavigateToAsync(Page, page);
            }
        }

        private void OnMedicationUseAdded(MedicationUseModel medicationUseModel)
        {
            if (medicationUseModel.HouseGuid != HouseGuid)
                return;

            // Before the first load there is no list to add to, so the entries are fetched in full
            // instead.
            if (MedicationUseList == null)
            {
                OnRefresh();
                return;
            }

            MedicationUseList.Add(medicationUseModel);

            // One list row is made per day of use. With UsingPeriod_Days = 3 the original row sits
            // at EventDate, and Clone() results are added at EventDate+1 and EventDate+2. A value
            // of 0 or 1 adds only the original.
            for (int i = 1; i < medicationUseModel.UsingPeriod_Days; i++)
            {
                var clonedMedication = medicationUseModel.Clone();
                clonedMedication.EventDate = medicationUseModel.EventDate.AddDays(i);
                MedicationUseList.Add(clonedMedication);
            }

            // The list is re-sorted with the newest first and assigned as a new collection, so the
            // setter raises PropertyChanged for the whole list.
            MedicationUseList = new ObservableCollection<MedicationUseModel>(MedicationUseList.OrderByDescending(c => c.EventDate).ToList());
        }

        private void OnMedicationUseEdited(MedicationUseDetailViewModel medicationUseViewModel, MedicationUseModel medicationUseModel)
        {
            if (medicationUseModel.HouseGuid != HouseGuid)
                return;
            OnRefresh();
        }

        private void OnMedicationUseDeleted(MedicationUseDetailViewModel medicationUseViewModel, MedicationUseModel medicationUseModel)
        {
            if (medicationUseModel.HouseGuid != HouseGuid)
                return;
            OnRefresh();
        }

        /// <summary>
        /// This is async void, so exceptions are handled here and not passed to the command. IsBusy
        /// is cleared in finally, even when the load fails.
        /// </summary>
        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;
                await LoadListData();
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

        private async Task OnStartup()
        {
            try
            {
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                await LoadListData();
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

        private async Task LoadListData()
        {
            // With no house selected or no connection, nothing is fetched and the list keeps its
            // previous contents.
            if (string.IsNullOrEmpty(HouseGuid) == false && _connectionService.IsConnected)
            {
                var medicationUses = await _medicationUseService.GetMedicationUsesAsync(HouseGuid);
                MedicationUseList = new ObservableCollection<MedicationUseModel>(medicationUses);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedMedicationUse != null)
            {
                // The detail view model gets the item's position in the current list together with
                // a Clone() result, not the listed instance itself.
                var index = MedicationUseList.IndexOf(SelectedMedicationUse);
                var view = new MedicationUseDetailView();
                var viewModel = new MedicationUseDetailViewModel(view, SelectedMedicationUse.Clone(), index);
                view.BindingContext = viewModel;
                await _navigationService.NavigateToAsync(Page, view);
                SelectedMedicationUse = null;
            }
        }
        #endregion        
    }
}
