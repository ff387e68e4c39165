/*
 * Reads and writes house-cleaning records for one house through GenericRepository, converting
 * between HouseCleanModel and HouseCleanDto. Create and edit share ToDto, which copies every field
 * except Guid. Edit then sets Guid so the server can find the record, while create leaves it for
 * the server to assign. Every call sends the stored user token, and failures, including
 * ServiceException for a bad status, reach the caller.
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
    public class HouseCleanService : IHouseCleanService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public HouseCleanService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<HouseCleanModel>> GetHouseCleansAsync(string houseGuid)
        {
            try
            {
                // A null or empty house Guid returns an empty list without making a request.
                if (string.IsNullOrEmpty(houseGuid))
                    return new List<HouseCleanModel>();

                // The house Guid goes in the path, so the list covers that one house only.
                var url = $"{APISettings.HouseClean}/{houseGuid}";
                var houseCleans = await _genericRepository.GetAsync<List<HouseCleanDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // Every DTO field is copied one to one into a new model; nothing is looked up or
                // computed.
                return houseCleans.Select(hc => new HouseCleanModel
                {
                    Guid = hc.Guid,
                    HouseGuid = hc.HouseGuid,
                    EventDate = hc.EventDate,
                    HouseCleanChecklistId = hc.HouseCleanChecklistId,
                    HouseCleanChecklistName = hc.HouseCleanChecklistName,
                    DisinfectantLotGuid = hc.DisinfectantLotGuid,
                    DisinfectantLotNumber = hc.DisinfectantLotNumber,
                    DisinfectantName = hc.DisinfectantName,
                    Dosing = hc.Dosing,
                    AmountOfWater = hc.AmountOfWater,
                    Inspector = hc.Inspector,
                    Note = hc.Note
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<HouseCleanDto> CreateHouseCleanAsync(HouseCleanModel houseCleanModel)
        {
            try
            {
                // The DTO carries no Guid, so the server gives the new record its key.
                var houseClean = ToDto(houseCleanModel);
                // Type inference picks PostAsync<HouseCleanDto>, so the reply is read back as
                // HouseCleanDto and returned to the caller.
                return await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.HouseClean, houseClean, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task EditHouseCleanAsync(HouseCleanModel houseCleanModel)
        {
            try
            {
                var houseClean = ToDto(houseCleanModel);
                // This line must follow ToDto, which never sets Guid; without it the PUT would
                // carry no key for the record.
                houseClean.Guid = houseCleanModel.Guid;
                // The reply is read as HouseCleanDto and then discarded, so the caller learns only
                // that the call finished or threw.
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.HouseClean, houseClean, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task DeleteHouseCleanAsync(string houseCleanGuid)
        {
            try
            {
                // Checked before any request, so an empty key throws with the message key
                // str_RecordNotFound.
                if (string.IsNullOrEmpty(houseCleanGuid))
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));

                // The record Guid goes in the path after the house-clean collection path.
                var url = $"{APISettings.HouseClean}/{houseCleanGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies every field except Guid. A new field on the DTO needs a line here and one in
        /// GetHouseCleansAsync, or it will not carry across both ways.
        /// </summary>
        private static HouseCleanDto ToDto(HouseCleanModel houseCleanModel)
        {
            return new HouseCleanDto
            {
                HouseGuid = houseCleanModel.HouseGuid,
                EventDate = houseCleanModel.EventDate,
                HouseCleanChecklistId = houseCleanModel.HouseCleanChecklistId,
                HouseCleanChecklistName = houseCleanModel.HouseCleanChecklistName,
                DisinfectantLotGuid = houseCleanModel.DisinfectantLotGuid,
                DisinfectantLotNumber = houseCleanModel.DisinfectantLotNumber,
                DisinfectantName = houseCleanModel.DisinfectantName,
                Dosing = houseCleanModel.Dosing,
                AmountOfWater = houseCleanModel.AmountOfWater,
                Inspector = houseCleanModel.Inspector,
                Note = houseCleanModel.Note
            };
        }
    }
}
