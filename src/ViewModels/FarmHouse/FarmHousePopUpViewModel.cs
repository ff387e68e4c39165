/*
 * Popup for choosing a farm house. It loads the house list in the background at construction. OK
 * stores the chosen house's HouseGuid in the farm house service's CachedFarmHouseGuid, then closes
 * the popup and goes to the main page. Cancel closes and goes to the main page without changing
 * the cached value. Refresh reloads the list.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.FarmHouse
{
    public class FarmHousePopUpViewModel : BaseViewModel
    {
        private readonly IFarmHouseService _farmHouseService;
        private readonly ISettingService _settingService;

        private ObservableCollection<FarmHouseModel> _farmHouseList;
        private FarmHouseModel _selectedFarmHouse;

        public FarmHousePopUpViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
            _farmHouseService = AppContainer.Resolve<IFarmHouseService>();

            // The task is not awaited, so the constructor returns before the list arrives.
            Task.Run(async () => await OnStartup());
        }

        public ICommand RefreshCommand => new Command(OnRefresh);
        public ICommand OkCommand => new Command(OnOk);
        public ICommand CancelCommand => new Command(OnCancel);

        public FarmHouseModel SelectedFarmHouse
        {
            get => _selectedFarmHouse;
            set
            {
                _selectedFarmHouse = value;
                OnPropertyChanged(nameof(SelectedFarmHouse));
            }
        }

        public ObservableCollection<FarmHouseModel> FarmHouseList
        {
            get => _farmHouseList;
            set
            {
                _farmHouseList = value;
                OnPropertyChanged(nameof(FarmHouseList));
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

        private async void OnOk()
        {
            // With nothing selected, OK does nothing and the popup stays open.
            if (SelectedFarmHouse != null)
            {
                // The value is stored before the popup closes, so it is already set when
                // navigation to the main page runs.
                _farmHouseService.CachedFarmHouseGuid = SelectedFarmHouse.HouseGuid;
                await Page.Navigation.PopPopupAsync();
                // Navigation to the main page is queued on the UI thread after the pop has been
                // awaited.
                Device.BeginInvokeOnMainThread(() => _navigationService.NavigateToMain());
            }
        }

        private async void OnCancel()
        {
            // Cancel leaves CachedFarmHouseGuid as it was.
            await Page.Navigation.PopPopupAsync();
            Device.BeginInvokeOnMainThread(() => _navigationService.NavigateToMain());
        }

        private async Task OnStartup()
        {
            try
            {
                // The loading dialog is shown here; finally only resets IsBusy.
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
            // With no connection on the first load, FarmHouseList stays null.
            if (_connectionService.IsConnected)
            {
                List<FarmHouseModel> farmHouseModels = await _farmHouseService.GetFarmHouseListAsync();
                // The list is replaced, not changed; SelectedFarmHouse is not reset by a reload.
                FarmHouseList = new ObservableCollection<FarmHouseModel>(farmHouseModels);
            }
        }
    }
}
