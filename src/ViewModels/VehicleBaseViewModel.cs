/*
 * Holds the vehicle state shared by the create and detail screens. Each bindable property reads
 * and writes through VehicleModel and raises its own PropertyChanged. Vehicle types are loaded in
 * the background from the constructor. Choosing a type writes its Id and Description into the
 * model. IsModelValid checks the name and type before a derived class submits.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class VehicleBaseViewModel : BaseViewModel, IModelValidation
    {
        #region Fields
        protected readonly IVehicleService _vehicleService;
        protected readonly IMasterDataService _masterDataService;
        private VehicleModel _vehicleModel;
        private List<VehicleTypeModel> _vehicleTypeModels;
        private VehicleTypeModel _SelectedVehicleType;

        #endregion

        #region Constructor
        public VehicleBaseViewModel(Page page) : base(page)
        {
            _vehicleService = AppContainer.Resolve<IVehicleService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            VehicleModel = new VehicleModel();
            // The load runs without being awaited, so the constructor returns before
            // VehicleTypeModels is filled.
            Task.Run(async () =>
            {
                await LoadVehicleTypes();
            });
        }

        public VehicleBaseViewModel(Page page, VehicleModel vehicleModel, int iterator) : base(page, iterator)
        {
            _vehicleService = AppContainer.Resolve<IVehicleService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();
            VehicleModel = vehicleModel;
            Task.Run(async () =>
            {
                await LoadVehicleTypes();

                // The existing vehicle's type can only be matched once the list has loaded. No
                // match gives a null selection, and the SelectedVehicleType setter then writes
                // VehicleTypeId 0 and an empty name into the model.
                if (VehicleTypeModels.Count > 0)
                {
                    SelectedVehicleType = VehicleTypeModels.FirstOrDefault(vt => vt.Id == vehicleModel.VehicleTypeId);
                }
            });
        }
        #endregion

        #region Properties
        /// <summary>
        /// Replacing the model raises no PropertyChanged, so bound fields show new values only when
        /// the wrapper properties are set afterwards.
        /// </summary>
        public VehicleModel VehicleModel { get => _vehicleModel; set { _vehicleModel = value; } }

        public string Guid
        {
            get => VehicleModel.Guid;
            set
            {
                VehicleModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public string VehicleName
        {
            get => VehicleModel.VehicleName;
            set
            {
                VehicleModel.VehicleName = value;
                OnPropertyChanged(nameof(VehicleName));
            }
        }

        public string PoutryFarmGuid
        {
            get => VehicleModel.PoutryFarmGuid;
            set
            {
                VehicleModel.PoutryFarmGuid = value;
                OnPropertyChanged(nameof(PoutryFarmGuid));
            }
        }

        public int VehicleTypeId
        {
            get => VehicleModel.VehicleTypeId;
            set
            {
                VehicleModel.VehicleTypeId = value;
                OnPropertyChanged(nameof(VehicleTypeId));
            }
        }

        public string VehicleTypeName
        {
            get => VehicleModel.VehicleTypeName;
            set
            {
                VehicleModel.VehicleTypeName = value;
                OnPropertyChanged(nameof(VehicleTypeName));
            }
        }

        public List<VehicleTypeModel> VehicleTypeModels
        {
            get => _vehicleTypeModels; set
            {
                _vehicleTypeModels = value;
                OnPropertyChanged(nameof(VehicleTypeModels));
            }
        }

        public VehicleTypeModel SelectedVehicleType
        {
            get => _SelectedVehicleType;
            set
            {
                _SelectedVehicleType = value;
                OnPropertyChanged(nameof(SelectedVehicleType));
                if (value != null)
                {
                    VehicleTypeId = value.Id;
                    VehicleTypeName = value.Description;
                }
                else
                {
                    // A cleared selection leaves VehicleTypeId at 0, which IsModelValid rejects.
                    VehicleTypeId = 0;
                    VehicleTypeName = string.Empty;
                }
            }
        }
        #endregion        

        #region Public Methods
        public async Task<bool> IsModelValid()
        {
            // The checks run in order and stop at the first failure, so only one dialog is shown
            // per attempt.
            if (string.IsNullOrEmpty(VehicleName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_VehicleNameEmpty"), "Ok");
                return false;
            }

            if (VehicleTypeId <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_VehicleTypeEmpty"), "Ok");
                return false;
            }

            return true;
        }
        #endregion

        #region Public Methods
        public async Task LoadVehicleTypes()
        {
            try
            {
                IsBusy = true;
                // When offline, VehicleTypeModels keeps whatever it held before.
                if (_connectionService.IsConnected)
                {
                    VehicleTypeModels = await _masterDataService.GetVehicleTypesAsync();
                }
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
        #endregion
    }
}
