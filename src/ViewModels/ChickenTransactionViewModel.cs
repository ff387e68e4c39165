/*
 * Lists the chicken transactions of the selected farm house. A background task started in the
 * constructor loads the farm houses. It then attaches a reload to farm-house selection and
 * performs the first load. The refresh command reloads on demand. Data is fetched only when a
 * HouseGuid is set and a connection is available; otherwise the list keeps whatever it held
 * before.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenTransactionViewModel : PoutryAppViewModel
    {
        private readonly IChickenTransactionService _chickenTransactionService;
        private ObservableCollection<ChickenTransactionModel> _chickenTransactionList;
        private string _selectedHouseGuid;

        public ChickenTransactionViewModel(Page page) : base(page)
        {
            _chickenTransactionService = AppContainer.Resolve<IChickenTransactionService>();
            _ = Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                // Attaching after LoadFarmHouseAsync means selections made during that load do not
                // start a refresh; OnStartup does the first load.
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }
        public ObservableCollection<ChickenTransactionModel> ChickenTransactionList
        {
            get => _chickenTransactionList;
            set
            {
                _chickenTransactionList = value;
                OnPropertyChanged(nameof(ChickenTransactionList));
            }
        }
        private void OnFarmHouseSelected(object sender, System.EventArgs e) => OnRefresh();
        public ICommand RefreshCommand => new Command(OnRefresh);
        /// <summary>
        /// Plain storage without change notification; LoadListData reads it to choose which farm
        /// house to query.
        /// </summary>
        public override string HouseGuid
        {
            get => _selectedHouseGuid;
            set => _selectedHouseGuid = value;
        }
        private async void OnRefresh()
        {
            try
            {
                // The busy flag covers the load and is reset in finally even when the load throws.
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
                // Startup shows a loading dialog instead of setting IsBusy.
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
            if (!string.IsNullOrEmpty(HouseGuid) && _connectionService.IsConnected)
            {
                var result = await _chickenTransactionService.GetChickenTransactionsAsync(HouseGuid);
                // Each load assigns a new collection, so bound views are notified once per load
                // instead of once per item.
                ChickenTransactionList = new ObservableCollection<ChickenTransactionModel>(result);
            }
        }
    }
}
