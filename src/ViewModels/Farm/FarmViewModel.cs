/*
 * Lets the user pick one farm from those linked to the stored user, and records that choice in
 * settings. LoadFarms fetches the list on a background task into _originalFarms, copies it into
 * the bound Farms collection and preselects a farm. SearchKey then rebuilds Farms from
 * _originalFarms on each change, so the full list is kept apart from the filtered view. OkCommand
 * saves the selected farm and opens the farm-house popup. CancelCommand returns to the main page
 * when a farm is already stored, or clears settings and goes to login otherwise.
 */
using PoutryApps.Builders;
using PoutryApps.Common;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views.FarmHouse;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Farm
{
    public class FarmViewModel : BaseViewModel
    {
        private readonly IPoultryFarm_UserService _farmService;
        private readonly ISettingService _settingsService;



        /// <summary>
        /// Bound list, possibly filtered. It is replaced wholesale rather than edited in place.
        /// </summary>
        private ObservableCollection<PoultryFarm_UserModel> _farms;
        /// <summary>
        /// Unfiltered result of the last load and the source every search filters from. It starts
        /// empty, so a search made before the load finishes yields an empty list instead of
        /// throwing.
        /// </summary>
        private List<PoultryFarm_UserModel> _originalFarms = new List<PoultryFarm_UserModel>();
        private PoultryFarm_UserModel _selectedFarm;
        private string _searchKey;

        public FarmViewModel(Page page) : base(page)
        {
            _farmService = AppContainer.Resolve<IPoultryFarm_UserService>();
            _settingsService = AppContainer.Resolve<ISettingService>();

            // Starts a background load; _originalFarms is empty until it finishes.
            LoadFarms();
        }

        public string SearchKey
        {
            get { return _searchKey; }
            // Filtering is done in the setter, so each change of the key rebuilds Farms. The key
            // and each FarmName are both lower-cased and passed through the same
            // RemoveSign4VietnameseString call, so they are compared in the same transformed form.
            // FarmCode is only lower-cased and is skipped when null. Example: key "ab" keeps a
            // farm whose transformed name contains "ab" or whose lower-cased code contains "ab".
            set
            {
                _searchKey = value;
                OnPropertyChanged("SearchKey");

                if (!string.IsNullOrEmpty(_searchKey))
                {
                    var searchTerm = RemoveSignalCommon.RemoveSign4VietnameseString(SearchKey.ToLower());

                    Farms = new ObservableCollection<PoultryFarm_UserModel>(_originalFarms
                        .Where(x => RemoveSignalCommon.RemoveSign4VietnameseString(x.FarmName.ToLower()).Contains(searchTerm)
                        || (x.FarmCode != null && x.FarmCode.ToLower().Contains(searchTerm))));

                }
                else
                {
                    // A null or empty key restores the full loaded list as a new collection.
                    Farms = new ObservableCollection<PoultryFarm_UserModel>(_originalFarms);
                }
            }
        }

        public ObservableCollection<PoultryFarm_UserModel> Farms
        {
            get { return _farms; }
            set
            {
                _farms = value;
                OnPropertyChanged("Farms");
            }
        }

        public PoultryFarm_UserModel SelectedFarm
        {
            get { return _selectedFarm; }
            set
            {
                _selectedFarm = value;
                OnPropertyChanged("SelectedFarm");
            }
        }

        public ICommand RefreshCommand => new Command(OnRefresh);
        public ICommand OkCommand => new Command(OnOk);
        public ICommand CancelCommand => new Command(OnCancel);



        private async void OnOk()
        {
            // Nothing happens when no farm is selected, for example when the list is empty or the
            // stored farm was not found in it.
            if (SelectedFarm != null)
            {
                _settingsService.FarmGuidSetting = SelectedFarm.FarmGuid;
                _settingsService.FarmNameSetting = SelectedFarm.FarmName;
                // Lists cached for the previous farm are dropped.
                _settingsService.DeleteItem("DisinfectantList");
                _settingsService.DeleteItem("EmployeeList");

                // The settings are written before the popup opens.
                await Page.Navigation.PushPopupAsync(new FarmHousePopUpView());
            }
        }

        private void OnCancel()
        {
            // A stored farm means a previous choice exists, so the user goes back to the main page
            // keeping it. With none stored, settings are cleared and the user is sent to login.
            if (!string.IsNullOrWhiteSpace(_settingsService.FarmGuidSetting))
            {
                // Navigation is marshalled to the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.NavigateToMain();
                });
            }
            else
            {
                _settingsService.ClearSetting();
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.NavigateToLogin();
                });
            }
        }

        private void OnRefresh()
        {
            LoadFarms();
        }

        /// <summary>
        /// Runs as a fire-and-forget thread-pool task, so callers return before the data arrives;
        /// refresh uses the same path. Farms is replaced with the full list even when a SearchKey
        /// is set, so an active filter is not reapplied after a reload.
        /// </summary>
        private void LoadFarms()
        {
            Task.Run(async () =>
            {
                try
                {
                    IsBusy = IsLoading = true;

                    _originalFarms = await _farmService.GetFarmsByUserGuid(_settingsService.UserGuidSetting);

                    Farms = new ObservableCollection<PoultryFarm_UserModel>(_originalFarms);

                    if (Farms.Count > 0)
                    {
                        // A stored farm GUID is matched by value, and if no farm matches,
                        // FirstOrDefault leaves SelectedFarm null. Without a stored farm, the
                        // first farm is preselected.
                        if (_settingsService.FarmGuidSetting != null)
                        {
                            SelectedFarm = Farms.FirstOrDefault(x => x.FarmGuid == _settingsService.FarmGuidSetting);
                        }
                        else
                        {
                            SelectedFarm = Farms[0];
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Nothing awaits the task started by Task.Run, so the failure is handed to
                    // the exception handler here.
                    await _exceptionHandlerService.HandleException(ex);
                }
                finally
                {
                    // Cleared in finally so the busy flags drop after both success and failure.
                    IsBusy = IsLoading = false;
                }
            });
        }
    }
}
