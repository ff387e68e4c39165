/*
 * Reads and writes disinfectant change events for a house through the web API, mapping
 * DisinfectantChangeModel to and from DisinfectantChangeDto. The house link is the one field whose
 * name differs: the model's HouseGuid maps to the DTO's FarmHouseGuid in both directions, so the
 * two must be changed together. Each event names a disinfectant lot by guid, lot number and name,
 * and records IsAtHouseDoor. Requests use the DisinfectantChange route under APISettings.BaseUrl
 * with the user token current at call time.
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
    public class DisinfectantChangeService : IDisinfectantChangeService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public DisinfectantChangeService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// A null or empty houseGuid returns an empty list without a request. Otherwise the GET
        /// goes to DisinfectantChange plus "/" plus houseGuid.
        /// </summary>
        public async Task<List<DisinfectantChangeModel>> GetDisinfectantChangesAsync(string houseGuid)
        {
            try
            {
                if (!string.IsNullOrEmpty(houseGuid))
                {
                    var disinfectantChangeDtos = await _genericRepository.GetAsync<List<DisinfectantChangeDto>>(
                         APISettings.BaseUrl,
                        string.Concat(APISettings.DisinfectantChange, "/", houseGuid),
                        _settingsService.UserTokkenSetting);

                    // FarmHouseGuid from the API is copied into HouseGuid; the other fields keep
                    // their names.
                    var historyDisinfectantChange = disinfectantChangeDtos.Select(mu => new DisinfectantChangeModel
                    {
                        EventDate = mu.EventDate,
                        HouseGuid = mu.FarmHouseGuid,
                        Guid = mu.Guid,
                        DisinfectantLotGuid = mu.DisinfectantLotGuid,
                        DisinfectantLotNumber = mu.DisinfectantLotNumber,
                        DisinfectantName = mu.DisinfectantName,
                        IsAtHouseDoor = mu.IsAtHouseDoor,
                    }).ToList();

                    return historyDisinfectantChange;
                }
                else
                {
                    return new List<DisinfectantChangeModel>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Posts a new change without a Guid and returns the DTO that PostAsync yields.
        /// </summary>
        public async Task<DisinfectantChangeDto> CreateDisinfectantChangeAsync(DisinfectantChangeModel disinfectantChangeModel)
        {
            DisinfectantChangeDto disinfectantChangeDto;
            try
            {
                // HouseGuid goes into FarmHouseGuid. The lot guid, lot number and name are all
                // sent as given, with nothing here checking that they describe the same lot.
                disinfectantChangeDto = new DisinfectantChangeDto
                {

                    EventDate = disinfectantChangeModel.EventDate,
                    FarmHouseGuid = disinfectantChangeModel.HouseGuid,
                    DisinfectantLotGuid = disinfectantChangeModel.DisinfectantLotGuid,
                    DisinfectantLotNumber = disinfectantChangeModel.DisinfectantLotNumber,
                    DisinfectantName = disinfectantChangeModel.DisinfectantName,
                    IsAtHouseDoor = disinfectantChangeModel.IsAtHouseDoor

                };

                return await _genericRepository.PostAsync<DisinfectantChangeDto>(
                    APISettings.BaseUrl,
                    APISettings.DisinfectantChange,
                    disinfectantChangeDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sends the create fields plus Guid. The PUT goes to the bare DisinfectantChange route, so
        /// the Guid in the body names the record.
        /// </summary>
        public async Task EditDisinfectantChangeAsync(DisinfectantChangeModel disinfectantChangeModel)
        {
            DisinfectantChangeDto disinfectantChangeDto;
            try
            {
                disinfectantChangeDto = new DisinfectantChangeDto
                {

                    EventDate = disinfectantChangeModel.EventDate,
                    FarmHouseGuid = disinfectantChangeModel.HouseGuid,
                    DisinfectantLotGuid = disinfectantChangeModel.DisinfectantLotGuid,
                    DisinfectantLotNumber = disinfectantChangeModel.DisinfectantLotNumber,
                    DisinfectantName = disinfectantChangeModel.DisinfectantName,
                    Guid = disinfectantChangeModel.Guid,
                    IsAtHouseDoor = disinfectantChangeModel.IsAtHouseDoor
                };

                await _genericRepository.PutAsync(
                    APISettings.BaseUrl,
                    APISettings.DisinfectantChange,
                    disinfectantChangeDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                // Failures in the mapping or the PUT reach the caller as the same exception
                // object.
                throw e;
            }
        }
       public async Task DeleteDisinfectantChangeAsync(string disinfectantChangeGuid)
        {
            try
            {
                // A null or empty guid throws a ServiceException with the str_RecordNotFound key
                // before any request, and the catch below passes it on to the caller.
                if (string.IsNullOrEmpty(disinfectantChangeGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                else
                {
                    // The record is named by the path DisinfectantChange plus "/" plus the guid,
                    // with no body.
                    await _genericRepository.DeleteAsync(
                        APISettings.BaseUrl,
                        string.Concat(APISettings.DisinfectantChange, "/", disinfectantChangeGuid),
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
