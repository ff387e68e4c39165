/*
 * Reads, creates, edits and deletes the vehicles of the farm whose Guid is held in the setting
 * service, calling the Vehicle endpoint with the session token. Reads map the server's VehicleDto
 * records into VehicleModel for the screens, and writes build a VehicleDto from a model. The farm
 * Guid always comes from settings and never from the model, so every vehicle written belongs to
 * the current farm. Repository failures reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Dto;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Vehicles of the farm held in settings.
    /// </summary>
    public class VehicleService : IVehicleService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public VehicleService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<VehicleModel>> GetVehiclesAsync()
        {
            try
            {
                // With no farm chosen there is nothing to ask for, so an empty list is returned
                // without a server call.
                var farmGuid = _settingService.FarmGuidSetting;
                if (string.IsNullOrEmpty(farmGuid))
                    return new List<VehicleModel>();

                // The farm Guid is appended as a path segment, so a farm Guid of abc gives
                // Vehicle/abc under BaseUrl.
                var url = $"{APISettings.Vehicle}/{farmGuid}";
                var vehicles = await _genericRepository.GetAsync<List<VehicleDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // Each DTO is copied field by field into a new model. A null response from the
                // repository would make Select throw.
                return vehicles.Select(v => new VehicleModel
                {
                    Guid = v.Guid,
                    VehicleName = v.VehicleName,
                    PoutryFarmGuid = v.PoutryFarmGuid,
                    VehicleTypeId = v.VehicleTypeId,
                    VehicleTypeName = v.VehicleTypeName
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<VehicleDto> CreateVehicleAsync(VehicleModel vehicleModel)
        {
            try
            {
                // Guid is not copied, so the new record is posted without one. The DTO that
                // PostAsync returns goes back to the caller.
                var vehicle = new VehicleDto
                {
                    VehicleName = vehicleModel.VehicleName,
                    PoutryFarmGuid = _settingService.FarmGuidSetting,
                    VehicleTypeId = vehicleModel.VehicleTypeId,
                    VehicleTypeName = vehicleModel.VehicleTypeName
                };
                return await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.Vehicle, vehicle, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task EditVehicleAsync(VehicleModel vehicleModel)
        {
            try
            {
                // Unlike create, the model's Guid is sent so the PUT names the record to change.
                // The farm Guid is again taken from settings, not from the model.
                var vehicle = new VehicleDto
                {
                    Guid = vehicleModel.Guid,
                    VehicleName = vehicleModel.VehicleName,
                    PoutryFarmGuid = _settingService.FarmGuidSetting,
                    VehicleTypeId = vehicleModel.VehicleTypeId,
                    VehicleTypeName = vehicleModel.VehicleTypeName
                };
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.Vehicle, vehicle, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task DeleteVehicleAsync(string vehicleGuid)
        {
            try
            {
                // An empty Guid is rejected before any request, with a ServiceException carrying
                // the str_RecordNotFound resource key.
                if (string.IsNullOrEmpty(vehicleGuid))
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));

                // The vehicle Guid goes in the path, so a Guid of abc gives Vehicle/abc.
                var url = $"{APISettings.Vehicle}/{vehicleGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
