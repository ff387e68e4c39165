/*
 * Records water line cleaning events for a house through the web API, mapping CleanWaterLineModel
 * to and from CleanWaterLineDto. An event carries only an EventDate, a HouseGuid and, on read and
 * edit, a Guid. All requests use APISettings.BaseUrl, the CleanWaterLine route and the user token
 * from ISettingService. List and delete add a guid path segment, while create and edit send the
 * DTO as the body.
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
    public class CleanWaterLineService : ICleanWaterLineService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public CleanWaterLineService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// A null or empty houseGuid returns a new empty list and makes no request. Otherwise the
        /// GET goes to CleanWaterLine plus "/" plus houseGuid.
        /// </summary>
        public async Task<List<CleanWaterLineModel>> GetCleanWaterLinesAsync(string houseGuid)
        {
            try
            {
                if (!string.IsNullOrEmpty(houseGuid))
                {
                    // This variable holds the DTO list from the API; the next step turns each DTO
                    // into a model with the same three fields.
                    var cleanWaterLineModels = await _genericRepository.GetAsync<List<CleanWaterLineDto>>(
                         APISettings.BaseUrl,
                        string.Concat(APISettings.CleanWaterLine, "/", houseGuid),
                        _settingsService.UserTokkenSetting);

                    var historyCleanWaterLine = cleanWaterLineModels.Select(mu => new CleanWaterLineModel
                    {
                        EventDate = mu.EventDate,
                        HouseGuid = mu.HouseGuid,
                        Guid = mu.Guid
                    }).ToList();

                    return historyCleanWaterLine;
                }
                else
                {
                    return new List<CleanWaterLineModel>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sends only EventDate and HouseGuid, with Guid left unset, and returns the DTO that
        /// PostAsync yields.
        /// </summary>
        public async Task<CleanWaterLineDto> CreateCleanWaterLineAsync(CleanWaterLineModel cleanWaterLineModel)
        {
            CleanWaterLineDto cleanWaterLineDto;
            try
            {
                cleanWaterLineDto = new CleanWaterLineDto
                {

                    EventDate = cleanWaterLineModel.EventDate,
                    HouseGuid = cleanWaterLineModel.HouseGuid,

                };

                return await _genericRepository.PostAsync<CleanWaterLineDto>(
                    APISettings.BaseUrl,
                    APISettings.CleanWaterLine,
                    cleanWaterLineDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The Guid in the body names the record to replace, because the PUT route has no guid
        /// segment.
        /// </summary>
        public async Task EditCleanWaterLineAsync(CleanWaterLineModel cleanWaterLineModel)
        {
            CleanWaterLineDto cleanWaterLineDto;
            try
            {
                cleanWaterLineDto = new CleanWaterLineDto
                {

                    EventDate = cleanWaterLineModel.EventDate,
                    Guid = cleanWaterLineModel.Guid,
                    HouseGuid = cleanWaterLineModel.HouseGuid
                };

                await _genericRepository.PutAsync(
                    APISettings.BaseUrl,
                    APISettings.CleanWaterLine,
                    cleanWaterLineDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
       public async Task DeleteCleanWaterLineAsync(string cleanWaterLineGuid)
        {
            try
            {
                // A null or empty guid throws a ServiceException with the str_RecordNotFound key
                // before any request, and the catch below passes it on to the caller.
                if (string.IsNullOrEmpty(cleanWaterLineGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                else
                {
                    // The path is CleanWaterLine plus "/" plus the guid, and no body is sent.
                    await _genericRepository.DeleteAsync(
                        APISettings.BaseUrl,
                        string.Concat(APISettings.CleanWaterLine, "/", cleanWaterLineGuid),
                        _settingsService.UserTokkenSetting);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
