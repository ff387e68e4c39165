/*
 * Lists, confirms and rejects chicken sale records through IGenericRepository, using routes from
 * APISettings and the user token from ISettingService. No method here catches exceptions, so
 * repository failures reach the caller directly.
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
    public class ChickenSoldConfirmationService : IChickenSoldConfirmationService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public ChickenSoldConfirmationService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// The status number becomes the last path segment: status 2 gives
        /// ChickenSoldConfirmationList followed by "/2". The models come back from the API
        /// unmapped.
        /// </summary>
        public async Task<List<ChickenSoldConfirmationModel>> GetChickenSoldConfirmations(int confirmationStatus)
        {
            var url = string.Format("{0}/{1}", APISettings.ChickenSoldConfirmationList, confirmationStatus);
            return await _genericRepository.GetAsync<List<ChickenSoldConfirmationModel>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
        }

        /// <summary>
        /// Sends a PUT with a null body to ConfirmChickenSold plus "/" plus guid. The typed result
        /// of PutAsync is awaited and then discarded.
        /// </summary>
        public async Task ConfirmChickenSold(string guid)
        {
            var url = APISettings.ConfirmChickenSold + "/" + guid;
            await _genericRepository.PutAsync<List<ChickenSoldConfirmationModel>>(APISettings.BaseUrl, url, null, _settingsService.UserTokkenSetting);
        }

        /// <summary>
        /// Has the same shape as ConfirmChickenSold but uses the RejectChickenSold route.
        /// </summary>
        public async Task RejectChickenSold(string guid)
        {
            var url = APISettings.RejectChickenSold + "/" + guid;
            await _genericRepository.PutAsync<List<ChickenSoldConfirmationModel>>(APISettings.BaseUrl, url, null, _settingsService.UserTokkenSetting);
        }
    }
}
