/*
 * Lists all farm houses, keeps that list in step with create, edit and chicken-lot-close messages
 * from FarmHouseViewModel, and lets the user pick one house. Tapping a row opens a detail page on
 * a clone of that house. The Ok command stores the selected house's Guid in the farm house
 * service's cached value and navigates to the main page on the UI thread. Cancel pops the top
 * popup page through Rg.Plugins.Popup. The list is loaded once in the background at construction
 * and again on each refresh, in both cases only while a connection is available.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FarmHouseListViewModel : BaseViewModel
    {
        private readonly IFarmHouseService _farmHouseService;
        private readonly ISettingService _settingService;

        private ObservableCollection<FarmHouseModel> _farmHouseList;
        private FarmHouseModel _selectedFarmHouse;

        public FarmHouseListViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
            _farmHouseService = AppContainer.Resolve<IFarmHouseService>();
            this.Title = _languageService.GetString("str_HouseList");

            MessagingCenter.Subscribe<FarmHouseViewModel, FarmHouseModel>(this, "FarmHouseAdded", (farmHouseViewModel, farmHouseModel) =>
            {
                OnFarmHouseAdded(farmHouseModel);
            });

            MessagingCenter.Subscribe<FarmHouseViewModel, FarmHouseModel>(this, "FarmHouseEdited", (farmHouseViewModel, farmHouseModel) =>
            {
                OnFarmHouseEdited(farmHouseModel);
            });

            MessagingCenter.Subscribe<FarmHouseViewModel, FarmHouseModel>(this, "ChickenLotClosed", (farmHouseViewModel, farmHouseModel) =>
            {
                OnChickenLotClosed(farmHouseModel);
            });

            Task.Run(async () =>
            {
                await OnStartup();
            });
        }

        /// <summary>
        /// Clears the start date and zeroes the three chicken counts on the received model so the
        /// row shows an empty lot, then swaps that model into the row for the same house.
        /// </summary>
        private void OnChickenLotClosed(FarmHouseModel farmHouseModel)
        {
            farmHouseModel.StartDate = null;
            farmHouseModel.TotalChickenDead = 0;
            farmHouseModel.TotalChickenSold = 0;
            farmHouseModel.TotalChickenStart = 0;
            // Unlike the edit path, this does not re-sort; the entry is found by its house.
            var iterator = IndexOfHouse(farmHouseModel);
            if (iterator >= 0)
            {
                FarmHouseList[iterator] = farmHouseModel;
            }
        }

        /// <summary>
        /// Matches by HouseGuid rather than by reference, because the detail page worked on a
        /// clone. Returns -1 when the list is null or no row has that Guid.
        /// </summary>
        private int IndexOfHouse(FarmHouseModel farmHouseModel)
        {
            var existing = FarmHouseList?.FirstOrDefault(f => f.HouseGuid == farmHouseModel.HouseGuid);
            return existing == null ? -1 : FarmHouseList.IndexOf(existing);
        }

        public ICommand AddCommand { get => new Command(OnAddCommand); }
        public ICommand RefreshCommand { get => new Command(OnRefresh); }
        public ICommand OkCommand { get => new Command(OnOk); }
        public ICommand CancelCommand { get => new Command(OnCancel); }

        public FarmHouseModel SelectedFarmHouse
        {
            get => _selectedFarmHouse;
            set
            {
                _selectedFarmHouse = value;
                // A null value skips navigation, so OnItemTappedCommand can clear the selection
                // afterwards without reopening a page. The detail page is opened before the change
                // notification is raised.
                if (value != null)
                {
                    OnItemTappedCommand();
                }
                OnPropertyChanged("SelectedFarmHouse");
            }
        }
        public ObservableCollection<FarmHouseModel> FarmHouseList
        {
            get => _farmHouseList;
            set
            {
                _farmHouseList = value;
                OnPropertyChanged("FarmHouseList");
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
                this.IsBusy = false;
            }
        }

        private async void OnRefresh()
        {
            try
            {
                this.IsBusy = true;
                await LoadListData();
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        private void OnCancel()
        {
            Page.Navigation.PopPopupAsync();
        }

        private void OnOk()
        {
            if (SelectedFarmHouse != null)
            {
                // The cached Guid is written before navigation is queued. Without a selection, Ok
                // does nothing.
                _farmHouseService.CachedFarmHouseGuid = SelectedFarmHouse.HouseGuid;
                // NavigateToMain is marshalled to the main thread with
                // Device.BeginInvokeOnMainThread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.NavigateToMain();
                });
            }
        }

        private async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                var farmHouseDtos = await _farmHouseService.GetFarmHouseListAsync();
                this.FarmHouseList = new ObservableCollection<FarmHouseModel>(farmHouseDtos);
            }
        }

        private async void OnAddCommand()
        {
            if (!IsBusy)
            {
                FarmHouseCreateView farmHouseCreateView = new FarmHouseCreateView();
                await _navigationService.NavigateToAsync(Page, farmHouseCreateView);
            }
        }

        private async void OnItemTappedCommand()
        {
            // The row's position becomes the detail view model's iterator. The clone keeps unsaved
            // edits off the listed row.
            var iterator = FarmHouseList.IndexOf(SelectedFarmHouse);
            FarmHouseDetailView farmHouseDetailFrm = new FarmHouseDetailView();
            FarmHouseViewModel farmHouseDetailViewModel = new FarmHouseViewModel(farmHouseDetailFrm, SelectedFarmHouse.Clone(), iterator);
            farmHouseDetailFrm.BindingContext = farmHouseDetailViewModel;
            await _navigationService.NavigateToAsync(Page, farmHouseDetailFrm);
            SelectedFarmHouse = null;
        }

        private void OnFarmHouseAdded(FarmHouseModel farmHouseModel)
        {
            if (FarmHouseList == null)
            {
                // With no list loaded yet there is nothing to patch, so a full reload is done
                // instead.
                OnRefresh();
            }
            else
            {
                FarmHouseList.Add(farmHouseModel);
                // The list is rebuilt sorted by HouseName and reassigned, so the binding receives
                // the ordered collection.
                FarmHouseList = new ObservableCollection<FarmHouseModel>(FarmHouseList.OrderBy(c => c.HouseName)
                    .ToList());
            }
        }

        private void OnFarmHouseEdited(FarmHouseModel farmHouseModel)
        {
            if (FarmHouseList == null)
            {
                OnRefresh();
            }
            else
            {
                // Edits are located by HouseGuid; an edited house not present in the list is
                // ignored.
                var iterator = IndexOfHouse(farmHouseModel);
                if (iterator >= 0)
                {
                    FarmHouseList[iterator] = farmHouseModel;
                    FarmHouseList = new ObservableCollection<FarmHouseModel>(FarmHouseList.OrderBy(c => c.HouseName).ToList());
                }
            }
        }
    }
}
