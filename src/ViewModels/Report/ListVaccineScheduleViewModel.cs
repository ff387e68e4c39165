/*
 * Shows a farm's vaccine schedules as a bindable list and keeps it current. The constructor
 * subscribes to add, edit and delete messages from the create and detail view models, then starts
 * a background load. Loading asks the schedule service for the schedules of the farm stored in
 * settings, but only while a connection is reported. Selecting a row opens a detail page with a
 * copy of the item and its list index. Edit and delete messages later use that index to change the
 * list in place, and fall back to a reload when no list exists yet.
 */
namespace PoutryApps.ViewModels.Report
{
    using Builders;
    using Models.Reports;
    using Services.Data.Reports;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Views.Reports;
    using Xamarin.Forms;
    using Services.General;

    public class ListVaccineScheduleViewModel : BaseViewModel
    {
        private readonly IVaccineScheduleService _vaccineScheduleService;
        public ObservableCollection<VaccineScheduleModel> _vaccineScheduleModels;
        public VaccineScheduleModel _vaccineScheduleModel;
        private readonly ISettingService _settingService;
        public string _houseGuid;

        /// <summary>
        /// Subscriptions are registered before the first load starts, so messages that arrive while
        /// loading still reach the handlers. The load runs through Task.Run and is not awaited, so
        /// the constructor returns before the list is filled.
        /// </summary>
        public ListVaccineScheduleViewModel(Page page) : base(page)
        {
            _vaccineScheduleService = AppContainer.Resolve<IVaccineScheduleService>();
            _settingService = AppContainer.Resolve<ISettingService>();
            MessagingCenter.Subscribe<VaccineScheduleCreateViewModel, VaccineScheduleModel>(this, "VaccineScheduleAdded",
                (registerVaccineScheduleViewModel, vaccineScheduleModel) =>
                {
                    OnVaccineScheduleAdd(vaccineScheduleModel);
                });
            MessagingCenter.Subscribe<VaccineScheduleDetailViewModel, VaccineScheduleModel>(this, "VaccineScheduleEdited",
                (vaccineScheduleViewModel, vaccineScheduleModel) =>
                {
                    OnVaccineScheduleEdited(vaccineScheduleViewModel, vaccineScheduleModel);
                });
            MessagingCenter.Subscribe<VaccineScheduleDetailViewModel, VaccineScheduleModel>(this, "VaccineScheduleDeleted",
                (vaccineScheduleViewModel, vaccineScheduleModel) =>
                {
                    OnVaccineScheduleDeleted(vaccineScheduleViewModel ,vaccineScheduleModel);
                });
            Task.Run(async () =>
            {
                await GetListVacineSchehule();
            });
        }
        void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        /// <summary>
        /// Setting a non-null value opens the detail page. A null value only raises the change
        /// notification, which is how the row is deselected after navigation.
        /// </summary>
        public VaccineScheduleModel SelectedVaccineSchedule
        {
            get => _vaccineScheduleModel;

            set
            {
                _vaccineScheduleModel = value;
                OnPropertyChanged("SelectedVaccineSchedule");
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public ObservableCollection<VaccineScheduleModel> VaccineScheduleModels
        {
            get => _vaccineScheduleModels;

            set
            {
                _vaccineScheduleModels = value;
                OnPropertyChanged("VaccineScheduleModels");
            }
        }

        public ICommand AddVaccineSchedule => new Command(OnAddVaccineSchedule);
        public ICommand RefreshCommand => new Command(OnRefresh);

        /// <summary>
        /// IsEnabled stays false while the page push is awaited and is set back to true after it
        /// completes.
        /// </summary>
        async void OnAddVaccineSchedule()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new RegisterVaccineScheduleView());
            IsEnabled = true;
        }

        /// <summary>
        /// Errors are routed to the exception handler service rather than thrown, because the only
        /// caller is the constructor's unawaited Task.Run.
        /// </summary>
        private async Task GetListVacineSchehule()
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

        /// <summary>
        /// When there is no connection nothing is assigned, so the list keeps its previous value,
        /// which is null before any successful load.
        /// </summary>
        private async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                List<VaccineScheduleModel> vaccineScheduleModels = await _vaccineScheduleService.GetListVaccineScheduleByFarmGuid(_settingService.FarmGuidSetting);

                VaccineScheduleModels = new ObservableCollection<VaccineScheduleModel>(vaccineScheduleModels);
            }
        }

        async void OnRefresh()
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

        /// <summary>
        /// The index comes from the detail view model and was taken when the row was opened; an
        /// out-of-range index is ignored. After the replacement a new collection sorted by DayOld
        /// is assigned, which raises the property notification. For example, with DayOld values 7,
        /// 14, 21, editing index 0 to 28 gives 14, 21, 28.
        /// </summary>
        private void OnVaccineScheduleEdited(VaccineScheduleDetailViewModel vaccineScheduleViewModel, VaccineScheduleModel vaccineScheduleModel)
        {
            if (VaccineScheduleModels == null)
            {
                OnRefresh();
                return;
            }

            if (vaccineScheduleViewModel.Iterator >= 0 && vaccineScheduleViewModel.Iterator < VaccineScheduleModels.Count)
            {
                VaccineScheduleModels[vaccineScheduleViewModel.Iterator] = vaccineScheduleModel;
                VaccineScheduleModels = new ObservableCollection<VaccineScheduleModel>(VaccineScheduleModels.OrderBy(c => c.DayOld).ToList());
            }
        }

        /// <summary>
        /// A null model or a list that was never loaded leads straight to a reload. Otherwise the
        /// item is added, the list is re-sorted by DayOld, and a reload from the service follows.
        /// </summary>
        private void OnVaccineScheduleAdd(VaccineScheduleModel vaccineScheduleModel)
        {
            if (vaccineScheduleModel == null || VaccineScheduleModels == null)
            {
                OnRefresh();
                return;
            }
            VaccineScheduleModels.Add(vaccineScheduleModel);
            VaccineScheduleModels = new ObservableCollection<VaccineScheduleModel>(VaccineScheduleModels.OrderBy(c => c.DayOld).ToList());
            OnRefresh();
        }

        /// <summary>
        /// Removal uses the stored index directly and does not re-sort, since removing an item
        /// keeps the remaining order.
        /// </summary>
        private void OnVaccineScheduleDeleted(VaccineScheduleDetailViewModel vaccineScheduleViewModel, VaccineScheduleModel vaccineScheduleModel)
        {
            if (VaccineScheduleModels == null)
            {
                OnRefresh();
                return;
            }

            if (vaccineScheduleViewModel.Iterator >= 0 && vaccineScheduleViewModel.Iterator < VaccineScheduleModels.Count)
            {
                VaccineScheduleModels.RemoveAt(vaccineScheduleViewModel.Iterator);
            }
        }

        /// <summary>
        /// The index must be read before navigation so the detail view model can later report which
        /// row it changed.
        /// </summary>
        async void OnItemSelected()
        {
            if (SelectedVaccineSchedule != null)
            {
                int iterator = VaccineScheduleModels.IndexOf(SelectedVaccineSchedule);
                VaccineScheduleDetailView vaccineScheduleView = new VaccineScheduleDetailView();
                // Clone gives the detail page its own copy, so edits there do not touch the listed
                // item until the edited message replaces it.
                VaccineScheduleDetailViewModel vaccineScheduleViewModel = new VaccineScheduleDetailViewModel(vaccineScheduleView, SelectedVaccineSchedule.Clone(), iterator);
                vaccineScheduleView.BindingContext = vaccineScheduleViewModel;
                await _navigationService.NavigateToAsync(Page, vaccineScheduleView);
                // Clearing the selection lets the same row be tapped again; the setter skips
                // navigation on null, so this does not recurse.
                SelectedVaccineSchedule = null;
            }
        }
    }
}
