/*
 * Shows vehicles fetched from the vehicle service and keeps that list in step with the create and
 * detail screens through MessagingCenter messages. The constructor resolves the service,
 * subscribes to "VehicleAdded", "VehicleEdited" and "VehicleDeleted", and starts the first load on
 * a background task. Selecting a row opens a detail screen with a clone of the vehicle and the
 * row's index. The detail view model sends that index back as Iterator, and the edit and delete
 * handlers use it to find the row. Added and edited vehicles lead to a re-sort by VehicleName into
 * a new collection, while a deletion removes the row in place.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class VehicleListViewModel : BaseViewModel
    {
        readonly IVehicleService _vehicleService;
        /// <summary>
        /// The collection is replaced as a whole on load and after an add or edit, so views follow
        /// the VehicleList property notification, not only collection events.
        /// </summary>
        ObservableCollection<VehicleModel> _vehicleList;
        VehicleModel _selectedVehicle;

        public ObservableCollection<VehicleModel> VehicleList
        {
            get => _vehicleList;
            set
            {
                _vehicleList = value;
                OnPropertyChanged(nameof(VehicleList));
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        public VehicleModel SelectedVehicle
        {
            get => _selectedVehicle;
            set
            {
                _selectedVehicle = value;
                OnPropertyChanged(nameof(SelectedVehicle));
                // OnItemSelected sets this back to null after navigation; that pass skips
                // reopening the detail view.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public VehicleListViewModel(Page page) : base(page)
        {
            _vehicleService = AppContainer.Resolve<IVehicleService>();

            // The handler runs only for messages with this name that are sent by a
            // VehicleCreateViewModel.
            MessagingCenter.Subscribe<VehicleCreateViewModel, VehicleModel>(this, "VehicleAdded", (vehicleViewModel, vehicleModel) => { OnVehicleAdded(vehicleModel); });

            MessagingCenter.Subscribe<VehicleDetailViewModel, VehicleModel>(this, "VehicleEdited", (vehicleViewModel, vehicleModel) => { OnVehicleEdited(vehicleViewModel, vehicleModel); });

            MessagingCenter.Subscribe<VehicleDetailViewModel, VehicleModel>(this, "VehicleDeleted", (vehicleViewModel, vehicleModel) => { OnVehicleDeleted(vehicleViewModel, vehicleModel); });

            // The first load runs on a thread-pool thread, so the constructor returns before data
            // arrives. OnStartup handles its own exceptions.
            Task.Run(async () => { await OnStartup(); });
        }

        async void OnAddCommand()
        {
            // While a refresh is running, taps on Add are ignored.
            if (!IsBusy)
            {
                var vehicleCreateView = new VehicleCreateView();
                await _navigationService.NavigateToAsync(Page, vehicleCreateView);
            }
        }

        private void OnVehicleAdded(VehicleModel vehicleModel)
        {
            // If no list has loaded yet, the whole list is fetched again instead of inserting into
            // a null collection.
            if (VehicleList == null)
            {
                this.OnRefresh();
                return;
            }

            VehicleList.Add(vehicleModel);
            // The new vehicle is added, then the list is re-sorted into a new collection. For
            // example, [Alpha, Delta] plus Bravo gives [Alpha, Bravo, Delta], and PropertyChanged
            // is raised for VehicleList.
            VehicleList = new ObservableCollection<VehicleModel>(VehicleList.OrderBy(c => c.VehicleName).ToList());
        }

        private void OnVehicleEdited(VehicleDetailViewModel vehicleViewModel, VehicleModel vehicleModel)
        {
            if (this.VehicleList == null)
            {
                this.OnRefresh();
                return;
            }

            // Iterator is the index captured when the detail screen opened. A value out of range,
            // such as -1 from IndexOf, is ignored.
            if (vehicleViewModel.Iterator >= 0 && vehicleViewModel.Iterator < VehicleList.Count)
            {
                // The row is replaced by its position, not matched by identity.
                VehicleList[vehicleViewModel.Iterator] = vehicleModel;
                VehicleList = new ObservableCollection<VehicleModel>(VehicleList.OrderBy(c => c.VehicleName).ToList());
            }
        }

        private void OnVehicleDeleted(VehicleDetailViewModel vehicleViewModel, VehicleModel vehicleModel)
        {
            if (VehicleList == null)
            {
                this.OnRefresh();
                return;
            }

            if (vehicleViewModel.Iterator >= 0 && vehicleViewModel.Iterator < VehicleList.Count)
            {
                // Removing a row keeps the remaining order, so no re-sort follows.
                VehicleList.RemoveAt(vehicleViewModel.Iterator);
            }
        }

        /// <summary>
        /// Exceptions go to the exception handler service. When offline, the current list is left
        /// as it is.
        /// </summary>
        async void OnRefresh()
        {
            try
            {
                IsBusy = true;
                if (_connectionService.IsConnected)
                {
                    var vehicleList = await _vehicleService.GetVehiclesAsync();
                    VehicleList = new ObservableCollection<VehicleModel>(vehicleList);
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

        async Task OnStartup()
        {
            try
            {
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                await LoadListData();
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

        /// <summary>
        /// Without a connection nothing is fetched, and VehicleList can stay null. The message
        /// handlers check for that case and fall back to OnRefresh.
        /// </summary>
        async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                var vehicleList = await _vehicleService.GetVehiclesAsync();
                VehicleList = new ObservableCollection<VehicleModel>(vehicleList);
            }
        }

        async void OnItemSelected()
        {
            if (SelectedVehicle != null)
            {
                // The index goes to the detail screen so it can report it back. Edits are made on
                // a clone, so the list row stays unchanged until an edit message replaces it.
                int iterator = this.VehicleList.IndexOf(SelectedVehicle);
                var vehicleActionView = new VehicleDetailView();
                var vehicleActionViewModel = new VehicleDetailViewModel(vehicleActionView, SelectedVehicle.Clone(), iterator);

                vehicleActionView.BindingContext = vehicleActionViewModel;
                await _navigationService.NavigateToAsync(Page, vehicleActionView);

                // Clearing the selection lets the same row be tapped again. The setter does not
                // call OnItemSelected for null.
                SelectedVehicle = null;
            }
        }
    }
}
