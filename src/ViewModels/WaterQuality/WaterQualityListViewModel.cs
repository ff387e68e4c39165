/*
 * Shows a paged list of water quality readings for the selected farm house. LoadListData uses the
 * current item count as the skip offset. An empty list is replaced with the first page, and a
 * non-empty list gets the next page appended. A refresh, or a change of house, empties the
 * collection first, so loading starts again at offset 0. The create and detail screens report
 * changes through MessagingCenter: an added reading for the current house is appended, while edits
 * and deletions use the index captured when the detail screen opened.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PoutryApps.Views.WaterQuality;
namespace PoutryApps.ViewModels.WaterQuality
{
    public class WaterQualityListViewModel : PoutryAppViewModel
    {
        private readonly IWaterQualityService _waterQualityService;

        ObservableCollection<WaterQualityModel> _waterQualities;
        WaterQualityModel _selectedWaterQuality;
        public ObservableCollection<WaterQualityModel> WaterQualities { get => _waterQualities; set { _waterQualities = value; OnPropertyChanged(nameof(WaterQualities)); } }
        public WaterQualityModel SelectedWaterQuality 
        { 
            get => _selectedWaterQuality;
            set
            {
                _selectedWaterQuality = value;
                OnPropertyChanged(nameof(SelectedWaterQuality));
                if(value!= null)
                {
                    this.OnItemSelected();
                }
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);
        
        public ICommand RefreshCommand => new Command(OnRefresh);

        public WaterQualityListViewModel(Page page) : base(page)
        {
            _waterQualityService = AppContainer.Resolve<IWaterQualityService>();
            // Starts as an empty collection, not null, so LoadListData can read Count on its first
            // call.
            _waterQualities = new ObservableCollection<WaterQualityModel>();

            MessagingCenter.Subscribe<WaterQualityCreateViewModel, WaterQualityModel>(this, "WaterQualityAdded", (waterQualityCreateViewModel, waterQualityModel) => { OnWaterQualityAdded(waterQualityModel); });
            

            MessagingCenter.Subscribe<WaterQualityDetailViewModel, WaterQualityModel>(this, "WaterQualityEdited", (waterQualityDetailViewModel, waterQualityModel) => { OnWaterQualityEdited(waterQualityDetailViewModel, waterQualityModel); });

            MessagingCenter.Subscribe<WaterQualityDetailViewModel, WaterQualityModel>(this, "WaterQualityDeleted", (waterQualityDetailViewModel, waterQualityModel) => { OnWaterQualityDeleted(waterQualityDetailViewModel, waterQualityModel); });

            // Farm houses load first, then the house-change handler is attached, then the first
            // page loads.
            Task.Run(async () => 
            { 
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup(); 
            });
        }

        void OnFarmHouseSelected(object sender, EventArgs e)
        {
            // Another house's readings start from the first page, as a refresh does.
            this.OnRefresh();
        }

        async void OnRefresh()
        {
            // Resetting to an empty collection makes LoadListData take the replace branch with
            // skip 0.
            _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
            IsBusy = true;
            this.WaterQualities = new ObservableCollection<WaterQualityModel>();
            await LoadListData();
        }

        async Task OnStartup()
        {
            _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
            IsBusy = true;
            await LoadListData();
        }

        async void OnAddCommand()
        {
            if (!IsBusy)
            {
                await _navigationService.NavigateToAsync(Page, new WaterQualityCreateView());
            }
        }

        public async Task LoadListData()
        {
            try
            {
                if (_connectionService.IsConnected)
                {
                    if (this.WaterQualities.Count == 0)
                    {
                        // Count is 0 here, so skip 0 fetches the first page.
                        this.WaterQualities = await FetchWaterQualitiesFromApi(this.WaterQualities.Count);
                    }
                    else
                    {
                        // Skip equals the number of rows already shown. For example, with 20 rows
                        // loaded the request skips 20, and the results are appended in the order
                        // returned.
                        var waterQualities = await FetchWaterQualitiesFromApi(this.WaterQualities.Count);
                        foreach (WaterQualityModel waterQualityModel in waterQualities)
                        {
                            this.WaterQualities.Add(waterQualityModel);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                // IsBusy stays set for one more second after every load, whether it succeeded or
                // failed.
                await Task.Delay(1000);
                IsBusy = false;
            }
        }

        private async Task<ObservableCollection<WaterQualityModel>> FetchWaterQualitiesFromApi(int skip)
        {
            // The current HouseGuid and the skip offset both go to the service.
            return new ObservableCollection<WaterQualityModel>(await _waterQualityService.GetWaterQualitysByFarmHouseGuid(HouseGuid, skip));
        }

        private void OnWaterQualityAdded(WaterQualityModel waterQualityModel)
        {
            // Readings added for another house are ignored, since this list shows only the current
            // house.
            if (waterQualityModel.FarmHouseGuid != HouseGuid) return;
            if(WaterQualities == null)
            {
                OnRefresh();
                return;
            }

            // The new reading is appended at the end without re-sorting, so its index is Count -
            // 1.
            WaterQualities.Add(waterQualityModel);
        }

        private void OnWaterQualityEdited(WaterQualityDetailViewModel waterQualityDetailViewModel, WaterQualityModel waterQualityModel)
        {
            if (WaterQualities == null)
            {
                OnRefresh();
                return;
            }

            // The row is replaced only when the index is in range; -1 from IndexOf is ignored.
            if (waterQualityDetailViewModel.Iterator >= 0 && waterQualityDetailViewModel.Iterator < WaterQualities.Count)
            {
                WaterQualities[waterQualityDetailViewModel.Iterator] = waterQualityModel;
            }
             
        }

        private void OnWaterQualityDeleted(WaterQualityDetailViewModel waterQualityDetailViewModel, WaterQualityModel waterQualityModel)
        {
            if (WaterQualities == null)
            {
                OnRefresh();
                return;
            }

            if (waterQualityDetailViewModel.Iterator >= 0 && waterQualityDetailViewModel.Iterator < WaterQualities.Count)
            {
                // Removing a row shifts every later row down by one index.
                WaterQualities.RemoveAt(waterQualityDetailViewModel.Iterator);     
            }
        }

        async void OnItemSelected()
        {
            if (SelectedWaterQuality != null)
            {
                // The detail screen returns this index as Iterator.
                int iterator = this.WaterQualities.IndexOf(SelectedWaterQuality);
                var progressActionView = new WaterQualityDetailView();
                var progressActionViewModel = new WaterQualityDetailViewModel(progressActionView, SelectedWaterQuality.Clone(), iterator);

                progressActionView.BindingContext = progressActionViewModel;
                await _navigationService.NavigateToAsync(Page, progressActionView);

                // Clearing the selection lets the same row be selected again. A null value skips
                // OnItemSelected.
                SelectedWaterQuality = null;
            }
        }
    }
}
