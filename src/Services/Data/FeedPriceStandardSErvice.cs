/*
 * Manages standard feed prices: it lists them for a house from the FeedPriceStandard route and
 * creates, updates and deletes them through the generic repository, converting between
 * FeedPriceStandardModel and FeedPriceStandardDto. All requests go to APISettings.BaseUrl with the
 * user token taken from the setting service at call time. Create and update both return the DTO
 * parsed from the response, so callers receive what the server sent back rather than what they
 * posted. Reads are keyed by house guid in the route, while writes carry a farm guid in the body.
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
    public class FeedPriceStandardService : IFeedPriceStandardService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public FeedPriceStandardService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<FeedPriceStandardModel>> GetFeedPriceStandardsByHouseGuid(string houseGuid)
        {
            try
            {
                // With no house guid there is nothing to look up, so an empty list is returned
                // without a request.
                if (string.IsNullOrEmpty(houseGuid))
                {
                    return new List<FeedPriceStandardModel>();
                }

                // For house "h1" the path is "{FeedPriceStandard}/h1"; the route takes a house
                // guid even though each record carries a FarmGuid.
                string getFeedStdPrice = $"{APISettings.FeedPriceStandard}/{houseGuid}";

                // FeedName and CreatedDate are read from the response here but are never sent by
                // create or update, so on the model they only ever come from the server.
                var result = (await _genericRepository.GetAsync<List<FeedPriceStandardDto>>(APISettings.BaseUrl, getFeedStdPrice, _settingsService.UserTokkenSetting)).Select(x => new FeedPriceStandardModel
                {
                    Guid = x.Guid,
                    FarmGuid = x.FarmGuid,
                    FeedGuid = x.FeedGuid,
                    FeedCode = x.FeedCode,
                    FeedName = x.FeedName,
                    FeedPrice = x.FeedPrice,
                    CreatedDate = x.CreatedDate
                }).ToList();

                return result;
            }
            catch (Exception)
            {
                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }
        }
        public async Task<FeedPriceStandardDto> CreateFeedPriceStandardAsync(FeedPriceStandardModel feedPriceStandardModel)
        {
            try
            {
                // Only farm, feed, code and price are posted; Guid is absent, so the request
                // describes a new record.
                var feedPriceStdDto = new FeedPriceStandardDto
                {
                    FarmGuid = feedPriceStandardModel.FarmGuid,
                    FeedGuid = feedPriceStandardModel.FeedGuid,
                    FeedCode = feedPriceStandardModel.FeedCode,
                    FeedPrice = feedPriceStandardModel.FeedPrice
                };
                return await _genericRepository.PostAsync<FeedPriceStandardDto>(APISettings.BaseUrl, APISettings.FeedPriceStandard, feedPriceStdDto, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<FeedPriceStandardDto> UpdateFeedPriceStandardAsync(FeedPriceStandardModel feedPriceStandardModel)
        {
            try
            {
                // Guid is included so the PUT replaces that record; the response is parsed into a
                // FeedPriceStandardDto and returned.
                var feedPriceStdDto = new FeedPriceStandardDto
                {
                    Guid = feedPriceStandardModel.Guid,
                    FarmGuid = feedPriceStandardModel.FarmGuid,
                    FeedGuid = feedPriceStandardModel.FeedGuid,
                    FeedCode = feedPriceStandardModel.FeedCode,
                    FeedPrice = feedPriceStandardModel.FeedPrice
                };
                return await _genericRepository.PutAsync<FeedPriceStandardDto>(APISettings.BaseUrl, APISettings.FeedPriceStandard, feedPriceStdDto, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task DeleteFeedPriceStandardAsync(string feedPriceStandardGuid)
        {
            try
            {
                // A null or empty guid throws a ServiceException keyed "str_RecordNotFound" before
                // any request, and the catch rethrows it.
                if (string.IsNullOrEmpty(feedPriceStandardGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                var url = $"{APISettings.FeedPriceStandard}/{feedPriceStandardGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
