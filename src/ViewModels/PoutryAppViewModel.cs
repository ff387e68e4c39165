/*
 * Base for view models that work on one chosen farm house. It loads the farm house list, restores
 * the selection from the guid cached in the farm house service, and lets a QR scan pick a house by
 * matching the scan text to a HouseGuid. Every change of selection copies HouseGuid, Area and Deep
 * into virtual properties, writes the guid back to the cache, and raises
 * OnFarmHouseSelectedHandler for derived classes.
 */
using PoutryApps.Builders;
using PoutryApps.EventArgModels;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public abstract class PoutryAppViewModel : BaseViewModel
    {
        #region Fields
        protected readonly IFarmHouseService _farmHouseService;
        protected readonly IScannerService _scannerService;
        private List<FarmHouseBaseModel> _farmHouseList;
        private FarmHouseBaseModel _selectedFarmHouse;

        #endregion

        #region Constructor
        public PoutryAppViewModel(Page page) : base(page)
        {
            _scannerService = AppContainer.Resolve<IScannerService>();
            _scannerService.ScanCompleted += OnScanConpleted;
            _farmHouseService = AppContainer.Resolve<IFarmHouseService>();
        }

        public PoutryAppViewModel(Page page, int iterator) : base(page, iterator)
        {
            _scannerService = AppContainer.Resolve<IScannerService>();
            _scannerService.ScanCompleted += OnScanConpleted;
            _farmHouseService = AppContainer.Resolve<IFarmHouseService>();
        }

        protected PoutryAppViewModel() { }
        #endregion

        #region Properties
        public virtual string HouseGuid { get; set; }

        public virtual double Area { get; set; }

        public virtual double Deep { get; set; }

        public FarmHouseBaseModel SelectedFarmHouse
        {
            get => _selectedFarmHouse;
            set
            {
                // Setting the same instance again does nothing, so subscribers are not called
                // twice for one house.
                if (_selectedFarmHouse != value)
                {
                    _selectedFarmHouse = value;
                    OnPropertyChanged(nameof(SelectedFarmHouse));
                    if (value != null)
                    {
                        HouseGuid = _selectedFarmHouse.HouseGuid;
                        Area = _selectedFarmHouse.Area;
                        Deep = _selectedFarmHouse.Deep;
                    }
                    else
                    {
                        // Clearing the selection resets the house values and caches an empty guid.
                        HouseGuid = string.Empty;
                        Area = 0;
                        Deep = 0;
                    }

                    // The cache is written on every change, so the next view model that calls
                    // LoadFarmHouseAsync starts on the same house.
                    _farmHouseService.CachedFarmHouseGuid = HouseGuid;
                    OnFarmHouseSelectedHandler?.Invoke(this, new EventArgs());
                }
            }
        }

        public List<FarmHouseBaseModel> FarmHouseList { get => _farmHouseList; set { _farmHouseList = value; OnPropertyChanged(nameof(FarmHouseList)); } }

        #endregion

        #region Events
        /// <summary>
        /// Protected, so only derived classes subscribe. It fires after HouseGuid, Area and Deep
        /// already hold the new house's values.
        /// </summary>
        protected event EventHandler<EventArgs> OnFarmHouseSelectedHandler;
        #endregion

        #region Commands
        public ICommand ScanCommand => new Command(OnScan);
        #endregion

        #region Private Methods
        private void OnScanConpleted(object sender, ScannerEventArgs scannerEventArgs)
        {
            if (FarmHouseList != null && FarmHouseList.Count > 0)
            {
                // A scan that matches no house gives null, which clears the current selection.
                SelectedFarmHouse = FarmHouseList.FirstOrDefault(fh => fh.HouseGuid == scannerEventArgs.ResultText);
            }
        }

        private async void OnScan()
        {
            // Scanning is disabled while the scanner page is open and enabled again once
            // ScanQRAsync returns.
            IsEnabled = false;
            await _scannerService.ScanQRAsync(Page);
            IsEnabled = true;
        }
        #endregion

        #region Protected Methods
        protected async Task LoadFarmHouseAsync()
        {
            try
            {
                // When offline, both the list and the selection stay as they were.
                if (_connectionService.IsConnected)
                {
                    FarmHouseList = await _farmHouseService.GetFarmHouseBaseListAsync();
                    if (FarmHouseList.Count > 0)
                    {
                        // If the cached guid matches no house, null is assigned. While nothing was
                        // selected yet, that is no change and raises no event.
                        SelectedFarmHouse = FarmHouseList.FirstOrDefault(fh => fh.HouseGuid == _farmHouseService.CachedFarmHouseGuid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go to the handler and are not rethrown, so callers carry on after a
                // failed load.
                await _exceptionHandlerService.HandleException(ex);
            }
        }
        #endregion
    }
}
