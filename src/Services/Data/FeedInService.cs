/*
 * Converts between the app's feed-in models and the shared FeedInDto, and lists, creates, edits
 * and deletes feed-in records on the FeedIn API route through the injected generic repository.
 * Every call targets APISettings.BaseUrl and passes UserTokkenSetting, which is read from the
 * setting service at the moment of the call. Reads are scoped to a house guid placed in the route,
 * while writes send the whole DTO as the body. Exceptions raised by the repository reach the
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
    public class FeedInService : IFeedInService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public FeedInService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        public async Task<List<FeedInModel>> GetFeedInsAsync(string houseGuid)
        {
            try
            {
                // A null or empty house guid yields an empty list without a network call, so
                // callers can bind before a house is chosen.
                if (string.IsNullOrEmpty(houseGuid))
                {
                    return new List<FeedInModel>();
                }

                // For house "h1" this builds "{FeedIn}/h1", a path relative to BaseUrl.
                string feedinUrl = $"{APISettings.FeedIn}/{houseGuid}";

                // Each returned DTO becomes a FeedInModel; FarmHouseGuid maps to HouseGuid and the
                // remaining fields copy across one for one.
                var result = (await _genericRepository.GetAsync<List<FeedInDto>>(APISettings.BaseUrl, feedinUrl, _settingsService.UserTokkenSetting)).Select(fi => new FeedInModel
                {
                    EventDate = fi.EventDate,
                    HouseGuid = fi.FarmHouseGuid,
                    FeedGuid = fi.FeedGuid,
                    Guid = fi.Guid,
                    LotNumber = fi.LotNumber,
                    Note = fi.Note,
                    Transporter = fi.Transporter,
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
        public async Task<FeedInDto> CreateFeedInAsync(FeedInModel feedInModel)
        {
            try
            {
                // Guid is left unset, so the request describes a new record; the DTO parsed from
                // the POST response is returned to the caller.
                var feedInDto = new FeedInDto
                {
                    EventDate = feedInModel.EventDate,
                    FarmHouseGuid = feedInModel.HouseGuid,
                    FeedGuid = feedInModel.FeedGuid,
                    LotNumber = feedInModel.LotNumber,
                    Note = feedInModel.Note,
                    TotalWeight = feedInModel.TotalWeight,
                    Transporter = feedInModel.Transporter,
                    FeedCode = feedInModel.FeedCode
                };
                return await _genericRepository.PostAsync<FeedInDto>(APISettings.BaseUrl, APISettings.FeedIn, feedInDto, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task EditFeedInAsync(FeedInModel feedInModel)
        {
            try
            {
                // Same mapping as create plus Guid, which names the record being replaced; the PUT
                // goes to the bare FeedIn route with no id in the path.
                var feedInDto = new FeedInDto
                {
                    EventDate = feedInModel.EventDate,
                    FarmHouseGuid = feedInModel.HouseGuid,
                    FeedGuid = feedInModel.FeedGuid,
                    LotNumber = feedInModel.LotNumber,
                    Note = feedInModel.Note,
                    TotalWeight = feedInModel.TotalWeight,
                    Transporter = feedInModel.Transporter,
                    FeedCode = feedInModel.FeedCode,
                    Guid = feedInModel.Guid
                };
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.FeedIn, feedInDto, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task DeleteFeedInAsync(string feedInGuid)
        {
            try
            {
                // An empty guid is rejected before any request with a ServiceException carrying
                // the "str_RecordNotFound" key, and the catch below rethrows that same exception
                // object.
                if (string.IsNullOrEmpty(feedInGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                var url = $"{APISettings.FeedIn}/{feedInGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
