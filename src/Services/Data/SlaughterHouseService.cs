/*
 * Reads the slaughter-house list, serving a cached copy from the blob cache when one is present
 * and otherwise fetching it from the server. GetSlaughterHousesAsync is the cache-first entry
 * point. GetSlaughterHousesFromServerAsync always calls the server and then refreshes the entry
 * under CacheConstants.SlaughterHouse, so any caller can force fresh data.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Slaughter houses, kept in the blob cache for 20 seconds after each server read.
    /// </summary>
    public class SlaughterHouseService : BaseService, ISlaughterHouseService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public SlaughterHouseService(IGenericRepository genericRepository, ISettingService settingService, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<SlaughterHouseModel>> GetSlaughterHousesAsync()
        {
            // When GetFromCache yields null, the list is fetched from the server, which also
            // refills the cache for later calls.
            var slaughterHouses = await GetFromCache<List<SlaughterHouseModel>>(CacheConstants.SlaughterHouse);
            return slaughterHouses ?? await GetSlaughterHousesFromServerAsync();
        }

        public async Task<List<SlaughterHouseModel>> GetSlaughterHousesFromServerAsync()
        {
            try
            {
                var slaughterHouses = await _genericRepository.GetAsync<List<SlaughterHouseModel>>(APISettings.BaseUrl, APISettings.SlaughterHouse, _settingService.UserTokkenSetting);
                // The expiry is counted from now, so each server read starts a new 20-second
                // window. A failed request throws before this line and leaves the old entry as it
                // was.
                await Cache.InsertObject(CacheConstants.SlaughterHouse, slaughterHouses, DateTimeOffset.Now.AddSeconds(20));
                return slaughterHouses;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
