/*
 * Lists, creates, updates and deletes water quality readings for a farm house through the API.
 * Every call uses the WaterQuality route on APISettings.BaseUrl with the user token from settings.
 * The HTTP verb and the path suffix select the action: GET with the house guid and skip, POST or
 * PUT with a DTO body, and DELETE with the reading's guid. Create and update build the same DTO
 * from the model and differ only in whether Guid is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Services.Data
{
    public class WaterQualityService : IWaterQualityService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public WaterQualityService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// skip goes into the path after the house guid and defaults to 0. For example, skip 20 for
        /// house guid h requests WaterQuality/h/20.
        /// </summary>
        public async Task<List<WaterQualityModel>> GetWaterQualitysByFarmHouseGuid(string farmHouseGuid, int skip = 0)
        {
            try
            {
                // A null or empty house guid returns an empty list and makes no request.
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new List<WaterQualityModel>();
                }
                var url = $"{APISettings.WaterQuality}/{farmHouseGuid}/{skip}";
                var getWaterQuality = await _genericRepository.GetAsync<List<PoutrySharedViewModels.Dto.WaterQualityDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // Every field, including Guid and Period, is copied in the order received, so a
                // listed model carries what the update and delete calls need.
                var result = getWaterQuality.Select(b => new WaterQualityModel
                {
                    Guid = b.Guid,
                    FarmHouseGuid = b.FarmHouseGuid,
                    EventDate = b.EventDate,
                    Transparance = b.Transparance,
                    pH = b.pH,
                    Temp = b.Temp,
                    Oxy = b.Oxy,
                    NH4 = b.NH4,
                    NH3 = b.NH3,
                    NO2 = b.NO2,
                    Weather = b.Weather,
                    WaterExchange = b.WaterExchange,
                    Remark = b.Remark,
                    Period = b.Period
                }).ToList();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<PoutrySharedViewModels.Dto.WaterQualityDto> CreateWaterQualityAsync(WaterQualityModel waterQualityModel)
        {
            try
            {
                // Guid is not set; the other thirteen fields are copied one to one from the model.
                PoutrySharedViewModels.Dto.WaterQualityDto waterQualityDto = new PoutrySharedViewModels.Dto.WaterQualityDto
                {
                    FarmHouseGuid = waterQualityModel.FarmHouseGuid,
                    EventDate = waterQualityModel.EventDate,
                    Transparance = waterQualityModel.Transparance,
                    pH = waterQualityModel.pH,
                    Temp = waterQualityModel.Temp,
                    Oxy = waterQualityModel.Oxy,
                    NH4 = waterQualityModel.NH4,
                    NH3 = waterQualityModel.NH3,
                    NO2 = waterQualityModel.NO2,
                    Weather = waterQualityModel.Weather,
                    WaterExchange = waterQualityModel.WaterExchange,
                    Remark = waterQualityModel.Remark,
                    Period = waterQualityModel.Period
                };
                // The POST response, deserialized as a WaterQualityDto, is the method's result.
                return await _genericRepository.PostAsync<PoutrySharedViewModels.Dto.WaterQualityDto>
               (APISettings.BaseUrl,
               APISettings.WaterQuality,
               waterQualityDto,
               _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<PoutrySharedViewModels.Dto.WaterQualityDto> UpdateWaterQualityAsync(WaterQualityModel waterQualityModel)
        {
            try
            {
                // This is the same mapping as create plus Guid, which is the only thing in the
                // request that names the reading, since the PUT goes to the bare WaterQuality
                // route.
                PoutrySharedViewModels.Dto.WaterQualityDto waterQualityDto = new PoutrySharedViewModels.Dto.WaterQualityDto
                {
                    Guid = waterQualityModel.Guid,
                    FarmHouseGuid = waterQualityModel.FarmHouseGuid,
                    EventDate = waterQualityModel.EventDate,
                    Transparance = waterQualityModel.Transparance,
                    pH = waterQualityModel.pH,
                    Temp = waterQualityModel.Temp,
                    Oxy = waterQualityModel.Oxy,
                    NH4 = waterQualityModel.NH4,
                    NH3 = waterQualityModel.NH3,
                    NO2 = waterQualityModel.NO2,
                    Weather = waterQualityModel.Weather,
                    WaterExchange = waterQualityModel.WaterExchange,
                    Remark = waterQualityModel.Remark,
                    Period = waterQualityModel.Period
                };
                // Unlike the vaccine schedule edit, this uses the generic PutAsync and returns the
                // deserialized response DTO.
                return await _genericRepository.PutAsync<PoutrySharedViewModels.Dto.WaterQualityDto>
               (APISettings.BaseUrl,
               APISettings.WaterQuality,
               waterQualityDto,
               _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task DeleteWaterQualityAsync(string waterQualityGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(waterQualityGuid))
                {
                    // An empty guid is refused before any request is made; the catch below
                    // rethrows this exception to the caller unchanged.
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                // The reading's guid is appended to the same WaterQuality route that the list call
                // extends with a house guid and skip.
                var url = $"{APISettings.WaterQuality}/{waterQualityGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
