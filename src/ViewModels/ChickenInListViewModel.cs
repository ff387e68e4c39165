/*
 * Lists the chicken-in records of the selected farm house and keeps them current from the create
 * and detail pages through MessagingCenter, without refetching. The constructor subscribes to the
 * three messages, then on a worker task loads farm houses, hooks house selection to a refresh, and
 * runs the first load. Tapping a row opens a detail page with a clone of the row and its index.
 * Added and edited rows are re-sorted newest TransactionDate first, and deleted rows are removed
 * by index. LoadListData is the only method that fetches from the service, and it replaces the
 * whole collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenInListViewModel : PoutryAppViewModel
    {
        private readonly IChickenInService _chickenInService;
        private ObservableCollection<ChickenInModel> _chickenInList;
        private ChickenInModel _selectedChickenIn;
        /// <summary>
        /// Backs the overridden HouseGuid as a plain field; assigning it raises no change
        /// notification.
        /// </summary>
        private string _HouseGuid;
        public ChickenInListViewModel(Page page) : base(page)
        {
            _chickenInService = AppContainer.Resolve<IChickenInService>();

            // The sender type in the subscription limits each message to the view model type that
            // sends it; this instance is the subscriber key.
            MessagingCenter.Subscribe<ChickenInCreateViewModel, ChickenInModel>(this, "ChickenInAdded", (chickenInViewModel, chickenInModel) =>
            {
                OnChickenInAdded(chickenInModel);
            });

            MessagingCenter.Subscribe<ChickenInDetailViewModel, ChickenInModel>(this, "ChickenInEdited", (chickenInViewModel, chickenInModel) =>
            {
                OnChickenInEdited(chickenInViewModel, chickenInModel);
            });

            MessagingCenter.Subscribe<ChickenInDetailViewModel, ChickenInModel>(this, "ChickenInDeleted", (chickenInViewModel, chickenInModel) =>
            {
                OnChickenInDeleted(chickenInViewModel, chickenInModel);
            });

            System.Threading.Tasks.Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                // The selection handler is attached only after farm houses have loaded, and
                // OnStartup then performs the first load itself.
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        public ObservableCollection<ChickenInModel> ChickenInList
        {
            get { return _chickenInList; }
            set
            {
                _chickenInList = value;
                // Assigning a new collection needs this notification so bindings switch to it,
                // while Add and RemoveAt rely on the collection's own change events.
                OnPropertyChanged("ChickenInList");
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        public ChickenInModel SelectedChickenIn
        {
            get { return _selectedChickenIn; }
            set
            {
                _selectedChickenIn = value;
                OnPropertyChanged("SelectedChickenIn");

                // Setting null, as OnItemSelected does after navigating, clears the selection
                // without opening anything.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public override string HouseGuid
        {
            get => _HouseGuid;
            set => _HouseGuid = value;
        }


        async void OnAddCommand()
        {
            if (IsBusy)
                return;

            var view = new ChickenInCreateView();
            await _navigationService.NavigateToAsync(Page, view);
        }

        void OnChickenInAdded(ChickenInModel chickenInModel)
        {
            // Records for another farm house are dropped, because this list only shows the current
            // house.
            if (chickenInModel.HouseGuid != HouseGuid) return;
            // With no list loaded yet there is nothing to insert into, so the data is fetched
            // instead.
            if (ChickenInList == null)
            {
                OnRefresh();
                return;
            }

            ChickenInList.Add(chickenInModel);
            // For example, dates 3, 1 plus an added 2 become 3, 2, 1; the sorted copy is assigned
            // through the setter so the view rebinds.
            ChickenInList = new ObservableCollection<ChickenInModel>(ChickenInList.OrderByDescending(c => c.TransactionDate).ToList());
        }

        void OnChickenInEdited(ChickenInDetailViewModel chickenInViewModel, ChickenInModel chickenInModel)
        {
            if (ChickenInList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the row's index when the detail page was opened; -1 or an index past
            // Count is ignored.
            if (chickenInViewModel.Iterator >= 0 && chickenInViewModel.Iterator < ChickenInList.Count)
            {
                ChickenInList[chickenInViewModel.Iterator] = chickenInModel;
                // The row is re-sorted after replacement because the edit may have changed its
                // date.
                ChickenInList = new ObservableCollection<ChickenInModel>(ChickenInList.OrderByDescending(c => c.TransactionDate).ToList());
            }
        }

        void OnChickenInDeleted(ChickenInDetailViewModel chickenInViewModel, ChickenInModel chickenInModel)
        {
            if (ChickenInList == null)
            {
                OnRefresh();
                return;
            }

            if (chickenInViewModel.Iterator >= 0 && chickenInViewModel.Iterator < ChickenInList.Count)
            {
                // The row is removed by position, not by Guid; removal keeps the order, so no
                // re-sort follows.
                ChickenInList.RemoveAt(chickenInViewModel.Iterator);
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

        async Task OnStartup()
        {
            try
            {
                // Startup shows a loading dialog instead of raising IsBusy; finally only clears
                // IsBusy.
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

        async Task LoadListData()
        {
            // When offline, the current list is left as is and no error is raised.
            if (!_connectionService.IsConnected)
                return;

            var list = await _chickenInService.GetChickenInsAsync(HouseGuid);
            ChickenInList = new ObservableCollection<ChickenInModel>(list);
        }

        async void OnItemSelected()
        {
            if (SelectedChickenIn == null)
                return;

            // The index is passed on so the detail page's messages can address this same row
            // later.
            var iterator = ChickenInList.IndexOf(SelectedChickenIn);
            var view = new ChickenInDetailView();
            // The detail page edits a clone, so the list row changes only when the edited message
            // replaces it.
            var viewModel = new ChickenInDetailViewModel(view, SelectedChickenIn.Clone(), iterator);
            view.BindingContext = viewModel;
            await _navigationService.NavigateToAsync(Page, view);
            // The selection is reset after navigation returns so the same row can be tapped again;
            // the setter's null check keeps this from reopening it.
            SelectedChickenIn = null;
        }
    }
}
