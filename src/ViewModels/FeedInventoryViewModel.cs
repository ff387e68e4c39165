/*
 * Shows the feed inventory of the selected farm house. Construction loads the farm houses in the
 * background, then attaches the house selection handler and fetches the first inventory. Later
 * house selections and the refresh command reload it. Loading is skipped when HouseGuid is empty
 * or there is no connection, in which case the current collection is kept.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedInventoryViewModel : PoutryAppViewModel
    {
        private ObservableCollection<FeedInventoryModel> feedInventoryModels;
        private readonly IFeedService _feedService;
        private string _selectedHouseGuid;

        /// <summary>
        /// Overrides the base HouseGuid with a plain backing field whose setter raises no change
        /// notification.
        /// </summary>
        public override string HouseGuid
        {
            get => _selectedHouseGuid;
            set => _selectedHouseGuid = value;
        }

        public FeedInventoryViewModel(Page page) : base(page)
        {
            _feedService = AppContainer.Resolve<IFeedService>();
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                // Because it is attached only after LoadFarmHouseAsync completes, selection events
                // raised during that load do not reach this handler.
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        public ObservableCollection<FeedInventoryModel> FeedInventories
        {
            get => feedInventoryModels;
            set
            {
                feedInventoryModels = value;
                OnPropertyChanged("FeedInventories");
            }
        }

        public ICommand RefreshCommand
        {
            get => new Command(OnRefresh);
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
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
        private async Task LoadListData()
        {
            // An empty or null HouseGuid means no house is chosen, so no service call is made.
            if (!string.IsNullOrEmpty(HouseGuid))
            {
                if (_connectionService.IsConnected)
                {
                    var feedInventoryList = await _feedService.GetFeedInventories(HouseGuid);
                    // The whole collection is replaced, so the setter's notification updates the
                    // binding in a single step.
                    this.FeedInventories = new ObservableCollection<FeedInventoryModel>(feedInventoryList);
                }
            }
        }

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

    }
}
