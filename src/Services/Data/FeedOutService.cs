/*
 * Mirrors the feed-in service for feed-out records: it maps between FeedOutModel and the shared
 * FeedOutDto and lists, creates, edits and deletes records on the FeedOut API route through the
 * generic repository. Each request uses APISettings.BaseUrl and the user token read from the
 * setting service when the call runs. Feed-out records carry no lot number or transporter, so
 * those fields are absent from every mapping here. Exceptions raised by the repository reach the
 * caller through the catch blocks.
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
    public class FeedOutService : IFeedOutService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public FeedOutService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        public async Task<List<FeedOutModel>> GetFeedOutsAsync(string houseGuid)
        {
            try
            {
                // A null or empty house guid returns an empty list and skips the request.
                if (string.IsNullOrEmpty(houseGuid))
                {
                    return new List<FeedOutModel>();
                }

                // Despite its name, feedinUrl points at the FeedOut route, for example
                // "{FeedOut}/h1" for house "h1".
                string feedinUrl = $"{APISettings.FeedOut}/{houseGuid}";

                // FarmHouseGuid from the DTO becomes HouseGuid on the model; the remaining fields
                // copy across unchanged.
                var result = (await _genericRepository.GetAsync<List<FeedOutDto>>(APISettings.BaseUrl, feedinUrl, _settingsService.UserTokkenSetting)).Select(fi => new FeedOutModel
                {
                    EventDate = fi.EventDate,
                    HouseGuid = fi.FarmHouseGuid,
                    FeedGuid = fi.FeedGuid,
                    Guid = fi.Guid,
                    Note = fi.Note,
                    FeedCode = fi.FeedCode,
                    TotalWeight = fi.TotalWeight
                }).ToList();

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<FeedOutDto> CreateFeedOutAsync(FeedOutModel feedOutModel)
        {
            try
            {
                // No Guid is sent, so this posts a new record; the DTO parsed from the POST
                // response is returned.
                var feedInDto = new FeedOutDto
                {
                    EventDate = feedOutModel.EventDate,
                    FarmHouseGuid = feedOutModel.HouseGuid,
                    FeedGuid = feedOutModel.FeedGuid,
                    Note = feedOutModel.Note,
                    TotalWeight = feedOutModel.TotalWeight,
                    FeedCode = feedOutModel.FeedCode
                };
                return await _genericRepository.PostAsync<FeedOutDto>(APISettings.BaseUrl, APISettings.FeedOut, feedInDto, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task EditFeedOutAsync(FeedOutModel feedOutModel)
        {
            try
            {
                // Guid is included so the PUT to the bare FeedOut route identifies which record to
                // replace.
                var feedOutDto = new FeedOutDto
                {
                    EventDate = feedOutModel.EventDate,
                    FarmHouseGuid = feedOutModel.HouseGuid,
                    FeedGuid = feedOutModel.FeedGuid,
                    Note = feedOutModel.Note,
                    TotalWeight = feedOutModel.TotalWeight,
                    FeedCode = feedOutModel.FeedCode,
                    Guid = feedOutModel.Guid
                };
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.FeedOut, feedOutDto, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task DeleteFeedOutAsync(string feedOutGuid)
        {
            try
            {
                // An empty guid fails early with a ServiceException keyed "str_RecordNotFound"
                // instead of sending a DELETE with an empty id segment.
                if (string.IsNullOrEmpty(feedOutGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                var url = $"{APISettings.FeedOut}/{feedOutGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
