/*
 * Reads and writes the disinfection records taken on entering a farm house, through the remote
 * API. Each record is a header with an event date and house guid plus a collection of details. The
 * details pass between model and DTO as one property, with no per-item mapping. The list is
 * fetched per house, while create, edit and delete send one request each with the user token from
 * settings, and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    public class EnterHouseDisinfectionService : IEnterHouseDisinfectionService
    {
        readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public EnterHouseDisinfectionService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<EnterHouseDisinfectionModel>> GetEnterHouseDisinfectionsAsync(string houseGuid)
        {
            try
            {
                // An empty house guid returns an empty list without calling the server.
                if (string.IsNullOrEmpty(houseGuid))
                    return new List<EnterHouseDisinfectionModel>();

                var url = $"{APISettings.EnterHouseDisinfection}/{houseGuid}";
                var enterHouseDisinfectionList = await _genericRepository.GetAsync<List<EnterHouseDisinfectionHeaderDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);

                // Header fields are copied one by one and EnterHouseDisinfectionDetails is
                // assigned whole, so the model holds the details exactly as the DTO returned them.
                return enterHouseDisinfectionList.Select(mu => new EnterHouseDisinfectionModel()
                {
                    Guid = mu.Guid,
                    EventDate = mu.EventDate,
                    HouseGuid = mu.HouseGuid,
                    EnterHouseDisinfectionDetails = mu.EnterHouseDisinfectionDetails
                }).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<EnterHouseDisinfectionHeaderDto> CreateEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel enterHouseDisinfectionModel)
        {
            try
            {
                // A new header has no Guid; its details go in the same POST body, so one request
                // sends the header together with all its lines.
                var enterHouseDisinfection = new EnterHouseDisinfectionHeaderDto
                {
                    EventDate = enterHouseDisinfectionModel.EventDate,
                    HouseGuid = enterHouseDisinfectionModel.HouseGuid,
                    EnterHouseDisinfectionDetails = enterHouseDisinfectionModel.EnterHouseDisinfectionDetails
                };

                var response = await _genericRepository.PostAsync<EnterHouseDisinfectionHeaderDto>(APISettings.BaseUrl, APISettings.EnterHouseDisinfection, enterHouseDisinfection, _settingsService.UserTokkenSetting);

                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task EditEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel enterHouseDisinfectionModel)
        {
            try
            {
                // Guid names the header for the PUT, whose path has no id; the details sent here
                // go along with it as a whole.
                var enterHouseDisinfection = new EnterHouseDisinfectionHeaderDto
                {
                    EventDate = enterHouseDisinfectionModel.EventDate,
                    HouseGuid = enterHouseDisinfectionModel.HouseGuid,
                    Guid = enterHouseDisinfectionModel.Guid,
                    EnterHouseDisinfectionDetails = enterHouseDisinfectionModel.EnterHouseDisinfectionDetails
                };

                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.EnterHouseDisinfection, enterHouseDisinfection, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task DeleteEnterHouseDisinfectionAsync(string enterHouseDisinfectionGuid)
        {
            try
            {
                // A null or empty guid throws ServiceException "str_RecordNotFound" before any
                // request is made.
                if (string.IsNullOrEmpty(enterHouseDisinfectionGuid))
                    throw new PoutrySharedViewModels.Exceptions.ServiceException(new PoutrySharedViewModels.Response.ErrorResponse("str_RecordNotFound"));

                // Only the header guid is in the path, e.g. "xyz" gives
                // "{EnterHouseDisinfection}/xyz".
                var url = $"{APISettings.EnterHouseDisinfection}/{enterHouseDisinfectionGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
