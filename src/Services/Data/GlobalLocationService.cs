/*
 * Fetches address lists at four levels, from countries through provinces and districts to wards,
 * each as GlobalLocationModel items under APISettings.GlobalLocation. The public methods only
 * build a sub-path and share GetLocationsAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Address lookups used by the registration form, before any login.
    /// </summary>
    public class GlobalLocationService : IGlobalLocationService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public GlobalLocationService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public Task<List<GlobalLocationModel>> GetCountries()
        {
            return GetLocationsAsync("Countries");
        }

        public Task<List<GlobalLocationModel>> GetProvince(string countryCode)
        {
            // Codes go into the path exactly as given, with no escaping.
            return GetLocationsAsync($"Provinces/{countryCode}");
        }

        public Task<List<GlobalLocationModel>> GetDistrict(string countryCode, string provinceCode)
        {
            return GetLocationsAsync($"Districts/{countryCode}/{provinceCode}");
        }

        public Task<List<GlobalLocationModel>> GetWards(string countryCode, string districtCode)
        {
            // Wards are looked up by country and district; no province code is sent.
            return GetLocationsAsync($"Wards/{countryCode}/{districtCode}");
        }

        private async Task<List<GlobalLocationModel>> GetLocationsAsync(string path)
        {
            try
            {
                var url = $"{APISettings.GlobalLocation}/{path}";
                // The stored token is sent if there is one; an empty token sends no Authorization
                // header. The JSON is read straight into GlobalLocationModel, with no DTO step.
                return await _genericRepository.GetAsync<List<GlobalLocationModel>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
