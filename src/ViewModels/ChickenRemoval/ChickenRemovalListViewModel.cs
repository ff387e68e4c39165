/*
 * Backs the list of chicken removals for the selected farm house. On construction it subscribes to
 * the add, edit and delete messages from the create and update screens. Then, on a background
 * task, it loads the farm houses, hooks the house-selection event and loads the list. The list is
 * reloaded from the server on refresh or a house change, and patched in place when messages
 * arrive, so returning from another screen needs no server call. Tapping a row opens the detail
 * screen with the item and its index, which the update screen sends back as Iterator to find the
 * row.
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

namespace PoutryApps.ViewModels.ChickenRemoval
{
    /// <summary>
    /// Removals (dead and culled birds) of the selected farm house, kept in step with the create
    /// and update screens through MessagingCenter.
    /// </summary>
    public class ChickenRemovalListViewModel : PoutryAppViewModel
    {
        #region Fields
        private readonly IChickenRemovalService _chickenRemovalService;
        private ObservableCollection<ChickenRemovalModel> _chickenRemovalList;
        private ChickenRemovalModel _selectedChickenRemoval;
        /// <summary>
        /// The house whose removals are listed; messages about any other house are ignored.
        /// </summary>
        private string _selectedHouseGuid;
        #endregion

        #region Constructor
        public ChickenRemovalListViewModel(Page page) : base(page)
        {
            _chickenRemovalService = AppContainer.Resolve<IChickenRemovalService>();

            // Subscriptions are made before the list exists. A message that arrives while
            // ChickenRemovalList is null triggers a full reload instead of a patch.
            MessagingCenter.Subscribe<ChickenRemovalCreateViewModel, ChickenRemovalModel>(
                this, "ChickenRemovalAdded",
                (chickenRemovalViewModel, chickenRemovalModel) => OnChickenRemovalAdded(chickenRemovalModel));

            MessagingCenter.Subscribe<ChickenRemovalUpdateViewModel, ChickenRemovalModel>(
                this, "ChickenRemovalEdited",
                (chickenRemovalViewModel, chickenRemovalModel) => OnChickenRemovalEdited(chickenRemovalViewModel, chickenRemovalModel));

            MessagingCenter.Subscribe<ChickenRemovalUpdateViewModel, ChickenRemovalModel>(
                this, "ChickenRemovalDeleted",
                (chickenRemovalViewModel, chickenRemovalModel) => OnChickenRemovalDeleted(chickenRemovalViewModel, chickenRemovalModel));

            // LoadFarmHouseAsync is awaited first. Because the handler is attached only
            // afterwards, a selection raised while houses load does not call OnFarmHouseSelected,
            // and OnStartup does the first load instead.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }
        #endregion

        #region Properties
        public ObservableCollection<ChickenRemovalModel> ChickenRemovalList
        {
            get => _chickenRemovalList;
            set
            {
                _chickenRemovalList = value;
                OnPropertyChanged(nameof(ChickenRemovalList));
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        /// <summary>
        /// A plain backing field with no change notification; loads and message handlers read it
        /// each time they run.
        /// </summary>
        public override string HouseGuid
        {
            get => _selectedHouseGuid;
            set => _selectedHouseGuid = value;
        }

        public ChickenRemovalModel SelectedChickenRemoval
        {
            get => _selectedChickenRemoval;
            set
            {
                _selectedChickenRemoval = value;
                OnPropertyChanged(nameof(SelectedChickenRemoval));

                // Null is skipped because OnItemSelected sets the selection back to null after
                // navigating, which would otherwise enter it again.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }
        #endregion

        #region Private Methods
        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        private async void OnAddCommand()
        {
            if (!IsBusy)
            {
                await _navigationService.NavigateToAsync(Page, new ChickenRemovalView());
            }
        }

        private void OnChickenRemovalAdded(ChickenRemovalModel chickenRemovalModel)
        {
            // Removals for another house are ignored; they appear when that house is loaded from
            // the server.
            if (chickenRemovalModel.HouseGuid != HouseGuid)
                return;

            if (ChickenRemovalList == null)
            {
                OnRefresh();
                return;
            }

            // The item is appended and the whole list is then rebuilt newest first by
            // TransactionDate. Assigning a new collection raises a single property change.
            ChickenRemovalList.Add(chickenRemovalModel);
            ChickenRemovalList = new ObservableCollection<ChickenRemovalModel>(ChickenRemovalList.OrderByDescending(c => c.TransactionDate).ToList());
        }

        private void OnChickenRemovalEdited(ChickenRemovalUpdateViewModel chickenRemovalViewModel, ChickenRemovalModel chickenRemovalModel)
        {
            if (chickenRemovalModel.HouseGuid != HouseGuid)
                return;

            if (ChickenRemovalList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the index given when the detail screen was opened. An out-of-range index
            // leaves the list unchanged.
            if (chickenRemovalViewModel.Iterator >= 0 && chickenRemovalViewModel.Iterator < ChickenRemovalList.Count)
            {
                // The row at that index is replaced, then the list is sorted again because the
                // date may have changed.
                ChickenRemovalList[chickenRemovalViewModel.Iterator] = chickenRemovalModel;
                ChickenRemovalList = new ObservableCollection<ChickenRemovalModel>(ChickenRemovalList.OrderByDescending(c => c.TransactionDate).ToList());
            }
        }

        private void OnChickenRemovalDeleted(ChickenRemovalUpdateViewModel chickenRemovalViewModel, ChickenRemovalModel chickenRemovalModel)
        {
            if (chickenRemovalModel.HouseGuid != HouseGuid)
                return;

            if (ChickenRemovalList == null)
            {
                OnRefresh();
                return;
            }

            if (chickenRemovalViewModel.Iterator >= 0 && chickenRemovalViewModel.Iterator < ChickenRemovalList.Count)
            {
                // No new sort is needed, since removing one item keeps the rest in order.
                ChickenRemovalList.RemoveAt(chickenRemovalViewModel.Iterator);
            }
        }

        private async void OnRefresh()
        {
            try
            {
                // A failed load is shown to the user and the previous list stays in place.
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
                // The loading message goes out first; IsBusy is cleared in finally whether or not
                // the load succeeds.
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
            // With no house selected or no connection, nothing is loaded and the current list
            // stays.
            if (!string.IsNullOrEmpty(HouseGuid) && _connectionService.IsConnected)
            {
                var list = await _chickenRemovalService.GetChickenRemovalsAsync(HouseGuid);
                // A new collection replaces the old one, so bindings take the whole list in one
                // change.
                ChickenRemovalList = new ObservableCollection<ChickenRemovalModel>(list);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedChickenRemoval != null)
            {
                // The position in the current list order is what the update screen later returns
                // as Iterator.
                var position = ChickenRemovalList.IndexOf(SelectedChickenRemoval);

                var chickenRemovalDetailView = new ChickenRemovalDetailView();
                // The update view model receives the result of Clone together with the position.
                chickenRemovalDetailView.BindingContext = new ChickenRemovalUpdateViewModel(chickenRemovalDetailView, SelectedChickenRemoval.Clone(), position);

                await _navigationService.NavigateToAsync(Page, chickenRemovalDetailView);

                // Clearing the selection lets the same row be tapped again; the setter skips null,
                // so this does not reopen the detail screen.
                SelectedChickenRemoval = null;
            }
        }
        #endregion
    }
}
