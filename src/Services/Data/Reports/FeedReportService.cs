/*
 * Fetches the feed-out totals for one farm house with an authenticated GET on the FeedReport route
 * plus the house guid. The call goes through the shared repository with the user token from
 * settings. A null or empty guid returns an empty list without calling the API.
 */
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public class FeedReportService : IFeedReportService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public FeedReportService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<FeedOutModel>> GetFeedReportByFarmHouseGuid(string farmHouseGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new List<FeedOutModel>();
                }
                var url = $"{APISettings.FeedReport}/{farmHouseGuid}";
                var getFeed = await _genericRepository.GetAsync<List<PoutrySharedViewModels.Dto.FeedOutDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // Each DTO becomes one FeedOutModel with its code, name and total weight, in the
                // server's order; nothing is summed or grouped here.
                var result = getFeed.Select(x => new FeedOutModel
                {
                    FeedCode = x.FeedCode,
                    FeedName = x.FeedName,
                    TotalWeight = x.TotalWeight
                }).ToList();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
