/*
 * Shows the disinfectant changes of one selected farm house. It keeps that list in step with the
 * create and detail screens through MessagingCenter messages instead of reloading it. On
 * construction it subscribes to the three messages. It then, in the background, loads farm houses,
 * hooks the house-selection event to a reload and performs the first load. Selecting a row opens a
 * detail view with a clone of the row and its index. The edit and delete handlers read that index
 * back as the sender's Iterator to replace or remove the row. Each handler ignores models for
 * another house and reloads fully if no list exists yet.
 */
using Newtonsoft.Json;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class DisinfectantChangeListViewModel : PoutryAppViewModel
    {
        private readonly IDisinfectantChangeService _disinfectantChangeService;

        private string _selectedHouseGuid;

        private ObservableCollection<DisinfectantChangeModel> _disinfectantChangeList;
        private DisinfectantChangeModel _selectedDisinfectantChange;

        public DisinfectantChangeListViewModel(Page page) : base(page)
        {

            _disinfectantChangeService = AppContainer.Resolve<IDisinfectantChangeService>();

            // Subscriptions are keyed on the sender type, so only messages sent by
            // DisinfectantChangeCreateViewModel reach this handler.
            MessagingCenter.Subscribe<DisinfectantChangeCreateViewModel, DisinfectantChangeModel>(this,
              "DisinfectantChangeAdded",
              (disinfectantChangeViewModel, disinfectantChangeModel) =>
              {
                  OnDisinfectantChangeAdded(disinfectantChangeModel);
              });

            // Edit and delete messages come from the detail view model, whose Iterator tells which
            // row it was opened from.
            MessagingCenter.Subscribe<ViewModels.Disinfectant.DisinfectantChange.DisinfectantChangeDetailViewModel, DisinfectantChangeModel>(this,
              "DisinfectantChangeEdited",
              (disinfectantChangeViewModel, disinfectantChangeModel) =>
              {
                  OnDisinfectantChangeEdited(disinfectantChangeViewModel, disinfectantChangeModel);
              });

            MessagingCenter.Subscribe<ViewModels.Disinfectant.DisinfectantChange.DisinfectantChangeDetailViewModel, DisinfectantChangeModel>(this,
              "DisinfectantChangeDeleted",
              (disinfectantChangeViewModel, disinfectantChangeModel) =>
              {
                  OnDisinfectantChangeDeleted(disinfectantChangeViewModel, disinfectantChangeModel);
              });

            // The house-selection handler is attached only after the houses have loaded, and then
            // the initial list load runs.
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

        #region Ui Properties

        public ObservableCollection<DisinfectantChangeModel> DisinfectantChangeList
        {
            get { return _disinfectantChangeList; }
            set
            {
                _disinfectantChangeList = value;
                OnPropertyChanged(nameof(DisinfectantChangeList));
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);

        #endregion

        /// <summary>
        /// This override keeps the house guid in a local field, and LoadListData uses it to choose
        /// which house's changes to fetch.
        /// </summary>
        public override string HouseGuid
        {
            get
            {
                return _selectedHouseGuid;
            }

            set
            {
                _selectedHouseGuid = value;
            }
        }


        /// <summary>
        /// A non-null value opens the detail page. OnItemSelected then sets this back to null, and
        /// that null assignment triggers no navigation.
        /// </summary>
        public DisinfectantChangeModel SelectedDisinfectantChange
        {
            get { return _selectedDisinfectantChange; }
            set
            {
                _selectedDisinfectantChange = value;
                OnPropertyChanged(nameof(SelectedDisinfectantChange));

                if (value != null)
                {
                    OnItemSelected();
                }

            }
        }


        #region Methods

        private async void OnAddCommand()
        {
            if (!IsBusy)
            {
                var view = new Views.DisinfectantChangeCreateView();
                await _navigationService.NavigateToAsync(Page, view);
            }
        }

        private void OnDisinfectantChangeAdded(DisinfectantChangeModel disinfectantChangeModel)
        {
            // A change for another house does not belong in the list currently shown.
            if (disinfectantChangeModel.HouseGuid != HouseGuid)
                return;

            if (DisinfectantChangeList == null)
            {
                OnRefresh();
                return;
            }

            // After the add, the list is rebuilt sorted by EventDate, newest first, and
            // reassigned. This replaces the collection instance and raises its change
            // notification.
            DisinfectantChangeList.Add(disinfectantChangeModel);

            DisinfectantChangeList = new ObservableCollection<DisinfectantChangeModel>(
                                DisinfectantChangeList.OrderByDescending(c => c.EventDate).ToList()
                        );

        }

        private void OnDisinfectantChangeEdited(ViewModels.Disinfectant.DisinfectantChange.DisinfectantChangeDetailViewModel disinfectantChangeViewModel, DisinfectantChangeModel disinfectantChangeModel)
        {


            if (disinfectantChangeModel.HouseGuid != HouseGuid)
                return;

            if (DisinfectantChangeList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the index the row had when it was opened, and the bounds check skips
            // anything out of range. For example, index 5 with 3 rows does nothing.
            if (disinfectantChangeViewModel.Iterator >= 0 && disinfectantChangeViewModel.Iterator < DisinfectantChangeList.Count)
            {
                DisinfectantChangeList[disinfectantChangeViewModel.Iterator] = disinfectantChangeModel;

                // The list is re-sorted because an edited EventDate can move the row to another
                // position.
                DisinfectantChangeList = new ObservableCollection<DisinfectantChangeModel>(
                                    DisinfectantChangeList.OrderByDescending(c => c.EventDate).ToList()
                            );
            }
        }


        private void OnDisinfectantChangeDeleted(ViewModels.Disinfectant.DisinfectantChange.DisinfectantChangeDetailViewModel disinfectantChangeViewModel, DisinfectantChangeModel disinfectantChangeModel)
        {

            if (disinfectantChangeModel.HouseGuid != HouseGuid)
                return;

            if (DisinfectantChangeList == null)
            {
                OnRefresh();
                return;
            }


            if (disinfectantChangeViewModel.Iterator >= 0 && disinfectantChangeViewModel.Iterator < DisinfectantChangeList.Count)
            {
                // No re-sort follows, because removing a row keeps the remaining order.
                DisinfectantChangeList.RemoveAt(disinfectantChangeViewModel.Iterator);
            }
        }

        /// <summary>
        /// Used as both the refresh command and the house-selection handler. Errors are routed to
        /// the exception handler.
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
                // The first load shows the dialog service's loading indicator.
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
            // With no house selected or no connection, the current list is left untouched.
            if (!string.IsNullOrEmpty(HouseGuid) && _connectionService.IsConnected)
            {
                var disinfectantChangeList = await _disinfectantChangeService.GetDisinfectantChangesAsync(HouseGuid);
                DisinfectantChangeList = new ObservableCollection<DisinfectantChangeModel>(disinfectantChangeList);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedDisinfectantChange != null)
            {
                // The index is taken before navigation and travels to the detail view model as its
                // Iterator, where the edit and delete handlers above use it.
                var index = DisinfectantChangeList.IndexOf(SelectedDisinfectantChange);

                var view = new Views.DisinfectantChangeDetailView();
                var viewModel = new ViewModels.Disinfectant.DisinfectantChange.DisinfectantChangeDetailViewModel(view, SelectedDisinfectantChange.Clone(), index);
                view.BindingContext = viewModel;
                await _navigationService.NavigateToAsync(Page, view);
                SelectedDisinfectantChange = null;
            }
        }

        #endregion

    }
}
