/*
 * Serves the feed catalogue and per-house feed inventory: it pages and searches feeds, reads
 * inventory totals, and creates, updates and deletes feeds. All of this goes through the generic
 * repository against APISettings.BaseUrl with the user token from the setting service. Listing,
 * posting, putting and deleting feeds all use the single FeedList route. Each successful feed-list
 * read is also written to the blob cache inherited from BaseService under the key "FeedList" with
 * a 20-second expiry. Responses are mapped into FeedModel and FeedInventoryModel for the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Dto;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;
using PoutrySharedViewModels.Respone;

namespace PoutryApps.Services.Data
{
    public class FeedService : BaseService, IFeedService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        /// <summary>
        /// The optional Akavache cache is handed to the base constructor, which provides the Cache
        /// used by GetFeedsAsync.
        /// </summary>
        public FeedService(IGenericRepository genericRepository,
                           ISettingService settingService,
                           Akavache.IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<FeedModel>> GetFeedsAsync(int skip = 0, string feedSearchKey = null)
        {
            // A blank or null search key becomes "%20", an encoded space, so the last route
            // segment is never empty.
            feedSearchKey = string.IsNullOrWhiteSpace(feedSearchKey) ? "%20" : feedSearchKey;
            // With skip 20 and key "corn" the path is "{FeedList}/20/corn"; with the defaults it
            // is "{FeedList}/0/%20".
            string getFeedListUrl = $"{APISettings.FeedList}/{skip}/{feedSearchKey}";

            // IsCDN is nullable in the response and GetValueOrDefault turns null into false;
            // FeedSupplier is copied into FeedSuppilerName.
            var result = (await _genericRepository.GetAsync<List<FeedListResponse>>(APISettings.BaseUrl,
                                                                                    getFeedListUrl,
                                                                                    _settingService.UserTokkenSetting))
                                                                                    .Select(f => new FeedModel
                                                                                    {
                                                                                        FeedCode = f.FeedCode,
                                                                                        FeedName = f.FeedName,
                                                                                        FeedSuppilerName = f.FeedSupplier,
                                                                                        FeedSupplierGuid = f.FeedSupplierGuid,
                                                                                        Guid = f.Guid,
                                                                                        IsCDN = f.IsCDN.GetValueOrDefault()
                                                                                    }).ToList();

            // Stores the mapped list under "FeedList" for 20 seconds from now, replacing any
            // earlier entry; because the insert is awaited, the list is returned only after it
            // completes.
            await Cache.InsertObject("FeedList", result, DateTimeOffset.Now.AddSeconds(20));

            return result;

        }
        public async Task<List<FeedInventoryModel>> GetFeedInventories(string farmHouseGuid)
        {
            // The farm house guid goes into the route as given; this method has no empty check and
            // no try block.
            string getFeedInventoryUrl = $"{APISettings.FeedInventory}/{farmHouseGuid}";
            // Each inventory row keeps the feed identity and the total kilograms in and out
            // exactly as returned.
            var result = (await _genericRepository.GetAsync<List<FeedInventoryResponse>>(APISettings.BaseUrl, getFeedInventoryUrl, _settingService.UserTokkenSetting)).Select(f => new FeedInventoryModel
            {
                FeedCode = f.FeedCode,
                FeedName = f.FeedName,
                FeedGuid = f.FeedGuid,
                TotalInKg = f.TotalInKg,
                TotalOutKg = f.TotalOutKg
            }).ToList();

            return result;
        }

        public async Task<FeedDto> CreateFeedAsync(FeedModel feedModel)
        {
            try
            {
                // A new feed sends only code, name and supplier guid; supplier name and IsCDN are
                // not posted.
                var feedDto = new FeedDto
                {
                    FeedCode = feedModel.FeedCode,
                    FeedName = feedModel.FeedName,
                    FeedSupplierGuid = feedModel.FeedSupplierGuid
                };
                return await _genericRepository.PostAsync<FeedDto>(APISettings.BaseUrl, APISettings.FeedList, feedDto, _settingService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<FeedDto> UpdateFeedAsync(FeedModel feedModel)
        {
            try
            {
                // Update adds Guid to identify the feed and returns the DTO parsed from the PUT
                // response.
                FeedDto feedDto = new FeedDto
                {
                    Guid = feedModel.Guid,
                    FeedCode = feedModel.FeedCode,
                    FeedName = feedModel.FeedName,
                    FeedSupplierGuid = feedModel.FeedSupplierGuid
                };
                return await _genericRepository.PutAsync<FeedDto>(APISettings.BaseUrl, APISettings.FeedList, feedDto, _settingService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task DeleteFeedAsync(string feedGuid)
        {
            try
            {
                // An empty guid throws a ServiceException keyed "str_RecordNotFound" before any
                // DELETE is sent, and the catch rethrows it.
                if (string.IsNullOrEmpty(feedGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                var url = $"{APISettings.FeedList}/{feedGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
