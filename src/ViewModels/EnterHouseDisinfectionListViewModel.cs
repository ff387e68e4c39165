/*
 * Lists enter-house disinfection records for the selected farm house and keeps that list in step
 * with the create and detail screens through MessagingCenter. The constructor subscribes to the
 * added, edited and deleted messages. It then starts a background task that loads farm houses,
 * hooks house-change events to a refresh, and performs the first load. Each message handler
 * ignores records that belong to other houses, and reloads everything when no list has been loaded
 * yet. Selecting a row opens the detail screen with the row's index, which the edit and delete
 * handlers later use to find that row.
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
    public class EnterHouseDisinfectionListViewModel : PoutryAppViewModel
    {
        private readonly IEnterHouseDisinfectionService _enterHouseDisinfectionService;

        private String _selectedHouseGuid;
        private ObservableCollection<EnterHouseDisinfectionModel> _enterHouseDisinfectionList;
        private EnterHouseDisinfectionModel _selectedEnterHouseDisinfection;

        public EnterHouseDisinfectionListViewModel(Page page) : base(page)
        {
            _enterHouseDisinfectionService = AppContainer.Resolve<IEnterHouseDisinfectionService>();

            // Because the subscription names the sender type, only messages sent by
            // EnterHouseDisinfectionCreateViewModel reach this handler. The two subscriptions
            // below accept only the detail view model.
            MessagingCenter.Subscribe(this, "EnterHouseDisinfectionAdded", (EnterHouseDisinfectionCreateViewModel enterHouseDisinfectionViewModel, EnterHouseDisinfectionModel enterHouseDisinfectionModel) =>
            {
                OnEnterHouseDisinfectionAdded(enterHouseDisinfectionModel);
            });

            MessagingCenter.Subscribe(this, "EnterHouseDisinfectionEdited", (EnterHouseDisinfectionDetailViewModel enterHouseDisinfectionViewModel, EnterHouseDisinfectionModel enterHouseDisinfectionModel) =>
            {
                OnEnterHouseDisinfectionEdited(enterHouseDisinfectionViewModel, enterHouseDisinfectionModel);
            });

            MessagingCenter.Subscribe(this, "EnterHouseDisinfectionDeleted", (EnterHouseDisinfectionDetailViewModel enterHouseDisinfectionViewModel, EnterHouseDisinfectionModel enterHouseDisinfectionModel) =>
            {
                OnEnterHouseDisinfectionDeleted(enterHouseDisinfectionViewModel, enterHouseDisinfectionModel);
            });

            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();

                // The handler is attached only after the first farm house load, so events raised
                // during that load do not reach OnRefresh. OnStartup then does the initial fetch.
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        private void OnFarmHouseSelected(Object sender, EventArgs e)
        {
            OnRefresh();
        }

        public ObservableCollection<EnterHouseDisinfectionModel> EnterHouseDisinfectionList
        {
            get => _enterHouseDisinfectionList;
            set
            {
                _enterHouseDisinfectionList = value;
                OnPropertyChanged(nameof(EnterHouseDisinfectionList));
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        /// <summary>
        /// Plain storage with no change notification. LoadListData and the message handlers read it
        /// to filter by house.
        /// </summary>
        public override String HouseGuid
        {
            get => _selectedHouseGuid;
            set
            {
                _selectedHouseGuid = value;
            }
        }

        /// <summary>
        /// Setting a row opens its detail screen. OnItemSelected sets this back to null afterwards,
        /// and the null check keeps that reset from opening anything.
        /// </summary>
        public EnterHouseDisinfectionModel SelectedEnterHouseDisinfection
        {
            get => _selectedEnterHouseDisinfection;
            set
            {
                _selectedEnterHouseDisinfection = value;
                OnPropertyChanged(nameof(SelectedEnterHouseDisinfection));

                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        private async void OnAddCommand()
        {
            if (!IsBusy)
            {
                EnterHouseDisinfectionCreateView enterHouseDisinfectionView = new EnterHouseDisinfectionCreateView();

                await _navigationService.NavigateToAsync(Page, enterHouseDisinfectionView);
            }
        }

        /// <summary>
        /// Appends the record, then rebuilds the collection sorted by EventDate, newest first. For
        /// example, records on days 3 and 1 plus a new one on day 2 end up in the order 3, 2, 1.
        /// </summary>
        private void OnEnterHouseDisinfectionAdded(EnterHouseDisinfectionModel enterHouseDisinfectionModel)
        {
            if (enterHouseDisinfectionModel.HouseGuid != HouseGuid)
            {
                return;
            }
            if (EnterHouseDisinfectionList == null)
            {
                OnRefresh();
                return;
            }
            EnterHouseDisinfectionList.Add(enterHouseDisinfectionModel);
            EnterHouseDisinfectionList = new ObservableCollection<EnterHouseDisinfectionModel>(EnterHouseDisinfectionList.OrderByDescending(c => c.EventDate).ToList());
        }

        private void OnEnterHouseDisinfectionEdited(EnterHouseDisinfectionDetailViewModel enterHouseDisinfectionViewModel, EnterHouseDisinfectionModel enterHouseDisinfectionModel)
        {
            if (enterHouseDisinfectionModel.HouseGuid != HouseGuid)
            {
                return;
            }
            if (EnterHouseDisinfectionList == null)
            {
                OnRefresh();
                return;
            }
            // Iterator is the row index captured when the detail screen opened, and values outside
            // the list are ignored. After the replace the list is re-sorted, so the row may move.
            if (enterHouseDisinfectionViewModel.Iterator >= 0 && enterHouseDisinfectionViewModel.Iterator < EnterHouseDisinfectionList.Count)
            {
                EnterHouseDisinfectionList[enterHouseDisinfectionViewModel.Iterator] = enterHouseDisinfectionModel;
                EnterHouseDisinfectionList = new ObservableCollection<EnterHouseDisinfectionModel>(EnterHouseDisinfectionList.OrderByDescending(c => c.EventDate).ToList());
            }
        }

        private void OnEnterHouseDisinfectionDeleted(EnterHouseDisinfectionDetailViewModel enterHouseDisinfectionViewModel, EnterHouseDisinfectionModel enterHouseDisinfectionModel)
        {
            if (enterHouseDisinfectionModel.HouseGuid != HouseGuid)
            {
                return;
            }
            if (EnterHouseDisinfectionList == null)
            {
                OnRefresh();
                return;
            }
            // Removes by the stored index without re-sorting. An index outside the list is
            // ignored.
            if (enterHouseDisinfectionViewModel.Iterator >= 0 && enterHouseDisinfectionViewModel.Iterator < EnterHouseDisinfectionList.Count)
            {
                EnterHouseDisinfectionList.RemoveAt(enterHouseDisinfectionViewModel.Iterator);
            }
        }

        /// <summary>
        /// Declared async void so it can serve as both a command and an event handler. Errors go to
        /// the exception handler, and IsBusy is cleared in every case.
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
                // Shows a localized loading indicator before the first fetch.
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
            // Does nothing when no house is selected or there is no connection, so the current
            // list stays as it is. The service result is used in the order it is returned.
            if (!String.IsNullOrEmpty(HouseGuid) && _connectionService.IsConnected)
            {
                var enterHouseDisinfectionsData = await _enterHouseDisinfectionService.GetEnterHouseDisinfectionsAsync(HouseGuid);
                EnterHouseDisinfectionList = new ObservableCollection<EnterHouseDisinfectionModel>(enterHouseDisinfectionsData);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedEnterHouseDisinfection != null)
            {
                // Captures the row's position for the detail view model, which the edited and
                // deleted messages carry back.
                Int32 index = EnterHouseDisinfectionList.IndexOf(SelectedEnterHouseDisinfection);

                EnterHouseDisinfectionDetailView enterHouseDisinfectionView = new EnterHouseDisinfectionDetailView();
                // The detail screen receives the result of Clone() rather than the row object. The
                // list changes only when an edited message replaces the row.
                EnterHouseDisinfectionDetailViewModel enterHouseDisinfectionViewModel = new EnterHouseDisinfectionDetailViewModel(enterHouseDisinfectionView, SelectedEnterHouseDisinfection.Clone(), index);

                enterHouseDisinfectionView.BindingContext = enterHouseDisinfectionViewModel;

                await _navigationService.NavigateToAsync(Page, enterHouseDisinfectionView);

                SelectedEnterHouseDisinfection = null;
            }
        }
    }
}
