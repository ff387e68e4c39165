/*
 * Shows the house clean records of the currently selected house. It loads them from the service
 * and keeps them in sync through three messages from the create and detail view models, so a full
 * reload is not needed. Startup runs in a background task: it loads farm houses, hooks farm house
 * selection to a refresh, and then loads the list. Selecting a row opens the detail page and
 * passes along the row's index. The messages later use that index to replace or remove the row.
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
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class HouseCleanListViewModel : PoutryAppViewModel
    {
        private readonly IHouseCleanService _houseCleanService;
        private string _houseGuid;
        private ObservableCollection<HouseCleanModel> _houseCleanList;
        private HouseCleanModel _selectedHouseClean;

        public HouseCleanListViewModel(Page page) : base(page)
        {
            _houseCleanService = AppContainer.Resolve<IHouseCleanService>();

            // Each subscription names the sender type, so a message is delivered only when that
            // view model class sent it.
            MessagingCenter.Subscribe(this, "HouseCleanAdded", (HouseCleanCreateViewModel houseCleanViewModel, HouseCleanModel houseCleanModel) =>
            {
                OnHouseCleanAdded(houseCleanModel);
            });
            MessagingCenter.Subscribe(this, "HouseCleanEdited", (HouseCleanDetailViewModel houseCleanViewModel, HouseCleanModel houseCleanModel) =>
            {
                OnHouseCleanEdited(houseCleanViewModel, houseCleanModel);
            });
            MessagingCenter.Subscribe(this, "HouseCleanDeleted", (HouseCleanDetailViewModel houseCleanViewModel, HouseCleanModel houseCleanModel) =>
            {
                OnHouseCleanDeleted(houseCleanViewModel, houseCleanModel);
            });

            // The constructor does not await this work. The selection handler is attached only
            // after farm houses finish loading, so selections made during that load do not trigger
            // a refresh.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();

                OnFarmHouseSelectedHandler += OnFarmHouseSelected;

                await OnStartup();
            });
        }
        /// <summary>
        /// Changes raise a property change for the whole collection. The add and edit handlers rely
        /// on this when they replace the collection after sorting.
        /// </summary>
        public ObservableCollection<HouseCleanModel> HouseCleanList
        {
            get { return _houseCleanList; }
            set
            {
                _houseCleanList = value;
                OnPropertyChanged("HouseCleanList");
            }
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }
        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);

        /// <summary>
        /// A non-null assignment from the view starts navigation. OnItemSelected sets the value
        /// back to null afterwards, which lets the same row be chosen again.
        /// </summary>
        public HouseCleanModel SelectedHouseClean
        {
            get => _selectedHouseClean;
            set
            {
                _selectedHouseClean = value;
                OnPropertyChanged("SelectedHouseClean");
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public override string HouseGuid
        {
            get => _houseGuid;
            set
            {
                _houseGuid = value;
                OnPropertyChanged("HouseGuid");
            }
        }

        private async void OnAddCommand()
        {
            if (!IsBusy)
            {
                HouseCleanCreateView createView = new HouseCleanCreateView();
                await _navigationService.NavigateToAsync(Page, createView);
            }
        }

        private void OnHouseCleanAdded(HouseCleanModel houseCleanModel)
        {
            // Ignores records of a different house than the one on display.
            if (houseCleanModel.HouseGuid != HouseGuid)
            {
                return;
            }

            // With no list loaded yet, the record is not inserted; the whole list is fetched
            // instead.
            if (HouseCleanList == null)
            {
                OnRefresh();
                return;
            }

            //Add house clean to list
            HouseCleanList.Add(houseCleanModel);
            // Rebuilds the collection in descending EventDate order. For example, adding a record
            // dated the 5th to [10th, 1st] gives [10th, 5th, 1st], so the new row is not left at
            // the end.
            HouseCleanList = new ObservableCollection<HouseCleanModel>(HouseCleanList.OrderByDescending(c => c.EventDate).ToList());
        }

        private void OnHouseCleanEdited(HouseCleanDetailViewModel houseCleanViewModel, HouseCleanModel houseCleanModel)
        {
            if (houseCleanModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (HouseCleanList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator comes from IndexOf when the row was selected. A value of -1 or a value past
            // the end is ignored without any change.
            if (houseCleanViewModel.Iterator >= 0 && houseCleanViewModel.Iterator < HouseCleanList.Count)
            {
                // The edited record is written at its old index, and then the list is sorted
                // again, because its EventDate may have changed.
                HouseCleanList[houseCleanViewModel.Iterator] = houseCleanModel;
                HouseCleanList = new ObservableCollection<HouseCleanModel>(HouseCleanList.OrderByDescending(c => c.EventDate).ToList());
            }
        }

        private void OnHouseCleanDeleted(HouseCleanDetailViewModel houseCleanViewModel, HouseCleanModel houseCleanModel)
        {
            if (houseCleanModel.HouseGuid != HouseGuid)
            {
                return;
            }

            if (HouseCleanList == null)
            {
                OnRefresh();
                return;
            }

            if (houseCleanViewModel.Iterator >= 0 && houseCleanViewModel.Iterator < HouseCleanList.Count)
            {
                // Removing a row keeps the order of the others, so no sort or replacement follows,
                // and ObservableCollection reports the removal itself.
                HouseCleanList.RemoveAt(houseCleanViewModel.Iterator);
            }
        }

        /// <summary>
        /// async void, because it runs from a command and from the farm house event. Errors are
        /// handled here, not passed to the caller.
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

        /// <summary>
        /// Only runs once, from the constructor's background task. It shows the loading indicator
        /// and clears IsBusy in the finally block.
        /// </summary>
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

        /// <summary>
        /// Offline, the current collection, or null, is left untouched. Online, it is replaced
        /// entirely with the service's result for HouseGuid.
        /// </summary>
        private async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                List<HouseCleanModel> lHouseCleanList = await _houseCleanService.GetHouseCleansAsync(HouseGuid);
                HouseCleanList = new ObservableCollection<HouseCleanModel>(lHouseCleanList);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedHouseClean != null)
            {
                // IndexOf gives -1 when the item is not in the collection. The edit and delete
                // handlers then skip the row because of their bounds check.
                var iterator = HouseCleanList.IndexOf(SelectedHouseClean);
                HouseCleanDetailView detailView = new HouseCleanDetailView();
                // The detail page receives the value of SelectedHouseClean.Clone() and the index.
                // Changes made there reach this list only through the messages.
                HouseCleanDetailViewModel detailViewModel = new HouseCleanDetailViewModel(detailView, SelectedHouseClean.Clone(), iterator);
                detailView.BindingContext = detailViewModel;
                await _navigationService.NavigateToAsync(Page, detailView);
                // Cleared only after the navigation call completes, which allows the same row to
                // be chosen again.
                SelectedHouseClean = null;
            }
        }
    }
}
