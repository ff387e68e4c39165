/*
 * Looks up the farms linked to a user. A null or empty user Guid yields an empty list without a
 * request; otherwise {PoultryFarm_User}/{userGuid} is fetched with the stored token and
 * deserialised straight into PoultryFarm_UserModel items, with no DTO mapping or caching.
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
    public class PoultryFarm_UserService : IPoultryFarm_UserService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public PoultryFarm_UserService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<PoultryFarm_UserModel>> GetFarmsByUserGuid(string userGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(userGuid))
                    return new List<PoultryFarm_UserModel>();

                var url = $"{APISettings.PoultryFarm_User}/{userGuid}";
                // The user Guid comes from the caller rather than from settings.
                return await _genericRepository.GetAsync<List<PoultryFarm_UserModel>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
