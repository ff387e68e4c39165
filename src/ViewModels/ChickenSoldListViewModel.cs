/*
 * Shows the chicken-sold records of the currently selected farm house and keeps that list in step
 * with the create and detail screens. Construction subscribes to the added, edited and deleted
 * messages. A background task then loads the farm houses, attaches a refresh to farm-house
 * selection, and performs the first load. Each message is ignored unless its record belongs to the
 * current HouseGuid. A matching message patches the in-memory list, or triggers a full reload when
 * no list has been loaded yet. Edits and deletes find their row through the Iterator index that
 * was handed to the detail page when the item was opened.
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
    public class ChickenSoldListViewModel : PoutryAppViewModel
    {
        private readonly IChickenSoldService _chickenSoldService;
        private ObservableCollection<ChickenSoldModel> _chickenSoldList;
        private ChickenSoldModel _selectedChickenSold;
        /// <summary>
        /// HouseGuid is stored in this plain field without change notification; list loads and
        /// incoming messages are both filtered by it.
        /// </summary>
        private string _HouseGuid;

        public ChickenSoldListViewModel(Page page) : base(page)
        {
            _chickenSoldService = AppContainer.Resolve<IChickenSoldService>();
            // Only messages sent by ChickenSoldCreateViewModel or ChickenSoldUpdateViewModel
            // instances reach these handlers, because the sender type is part of the subscription.
            MessagingCenter.Subscribe<ChickenSoldCreateViewModel, ChickenSoldModel>(this, "ChickenSoldAdded", (chickenSoldViewModel, chickenSoldModel) => OnChickenSoldAdded(chickenSoldModel));
            MessagingCenter.Subscribe<ChickenSoldUpdateViewModel, ChickenSoldModel>(this, "ChickenSoldEdited", (chickenSoldViewModel, chickenSoldModel) => OnChickenSoldEdited(chickenSoldViewModel, chickenSoldModel));
            MessagingCenter.Subscribe<ChickenSoldUpdateViewModel, ChickenSoldModel>(this, "ChickenSoldDeleted", (chickenSoldViewModel, chickenSoldModel) => OnChickenSoldDeleted(chickenSoldViewModel, chickenSoldModel));
            
            _ = Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                // The handler is attached only after LoadFarmHouseAsync completes, so a selection
                // made during that load does not start a refresh; OnStartup performs the first
                // load instead.
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        private void OnFarmHouseSelected(object sender, System.EventArgs e) => OnRefresh();

        public ObservableCollection<ChickenSoldModel> ChickenSoldList
        {
            get => _chickenSoldList;
            set
            {
                _chickenSoldList = value;
                OnPropertyChanged(nameof(ChickenSoldList));
            }
        }
        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);
        public override string HouseGuid
        {
            get => _HouseGuid;
            set => _HouseGuid = value;
        }
        public ChickenSoldModel SelectedChickenSold
        {
            get => _selectedChickenSold;
            set
            {
                _selectedChickenSold = value;
                OnPropertyChanged(nameof(SelectedChickenSold));
                // A non-null value opens the detail page immediately; assigning null, as
                // OnItemSelected does afterwards, only clears the selection.
                if (value != null) OnItemSelected();
            }
        }
        private async void OnAddCommand()
        {
            // Taps are ignored while a load is in progress.
            if (IsBusy) return;
            var view = new ChickenSoldView();
            await _navigationService.NavigateToAsync(Page, view);
        }
        private void OnChickenSoldAdded(ChickenSoldModel chickenSoldModel)
        {
            // Records for another farm house are dropped, because the list only shows the current
            // HouseGuid.
            if (chickenSoldModel.HouseGuid != HouseGuid) return;
            // A null list means nothing has been loaded yet, so the server is queried instead of
            // patching.
            if (ChickenSoldList == null)
            {
                OnRefresh();
                return;
            }
            ChickenSoldList.Add(chickenSoldModel);
            // The list is re-sorted newest first by TransactionDate and assigned as a new
            // collection, which raises PropertyChanged for the whole list.
            ChickenSoldList = new ObservableCollection<ChickenSoldModel>(ChickenSoldList.OrderByDescending(c => c.TransactionDate).ToList());
        }

        private void OnChickenSoldEdited(ChickenSoldUpdateViewModel chickenSoldViewModel, ChickenSoldModel chickenSoldModel)
        {
            if (chickenSoldModel.HouseGuid != HouseGuid) return;
            if (ChickenSoldList == null)
            {
                OnRefresh();
                return;
            }
            // Iterator is the row index captured when the item was opened; an index outside the
            // current list is ignored. For example, index 4 on a list of 3 rows changes nothing.
            if (chickenSoldViewModel.Iterator >= 0 && chickenSoldViewModel.Iterator < ChickenSoldList.Count)
            {
                // The edited model replaces the row at that index, and then the list is re-sorted
                // because the transaction date may have changed.
                ChickenSoldList[chickenSoldViewModel.Iterator] = chickenSoldModel;
                ChickenSoldList = new ObservableCollection<ChickenSoldModel>(ChickenSoldList.OrderByDescending(c => c.TransactionDate).ToList());
            }
        }

        private void OnChickenSoldDeleted(ChickenSoldUpdateViewModel chickenSoldViewModel, ChickenSoldModel chickenSoldModel)
        {
            if (chickenSoldModel.HouseGuid != HouseGuid) return;
            if (ChickenSoldList == null)
            {
                OnRefresh();
                return;
            }
            if (chickenSoldViewModel.Iterator >= 0 && chickenSoldViewModel.Iterator < ChickenSoldList.Count)
            {
                // Removing a row keeps the remaining order, so no re-sort follows.
                ChickenSoldList.RemoveAt(chickenSoldViewModel.Iterator);
            }
        }
        /// <summary>
        /// Used by the refresh command and by farm-house selection; errors are passed to the
        /// exception handler instead of escaping the async void method.
        /// </summary>
        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;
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

        private async Task OnStartup()
        {
            try
            {
                // On startup a loading dialog is shown instead of setting IsBusy; IsBusy is still
                // reset in finally.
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

        private async Task LoadListData()
        {
            // With no HouseGuid or no connection nothing is fetched, and the list keeps its
            // previous contents, which may be null.
            if (!string.IsNullOrEmpty(HouseGuid) && _connectionService.IsConnected)
            {
                var result = await _chickenSoldService.GetChickenSoldsAsync(HouseGuid);
                ChickenSoldList = new ObservableCollection<ChickenSoldModel>(result);
            }
        }
        private async void OnItemSelected()
        {
            if (SelectedChickenSold != null)
            {
                // The row index is taken before navigating; the detail view model carries it back
                // in the edited and deleted messages.
                var iterator = ChickenSoldList.IndexOf(SelectedChickenSold);
                var view = new ChickenSoldDetailView();
                // The detail view model receives the result of Clone() rather than the list item,
                // together with the row index.
                var viewModel = new ChickenSoldUpdateViewModel(view, SelectedChickenSold.Clone(), iterator);
                view.BindingContext = viewModel;
                await _navigationService.NavigateToAsync(Page, view);
                // Clearing the selection lets the same row be tapped again; the null assignment
                // does not trigger another navigation.
                SelectedChickenSold = null;
            }
        }
    }
}
