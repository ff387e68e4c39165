/*
 * Wraps the two registration requests, checking an invitation code by GET and posting the
 * filled-in form; both send the stored user token and discard any reply body.
 */
using System;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Sign-up calls made before login; an unknown invitation code fails with a ServiceException.
    /// </summary>
    public class RegistrationService : IRegistrationService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public RegistrationService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task UseInvitationCode(string code)
        {
            try
            {
                // The code is placed in the path as {Registration}/InvitationCode/{code}; success
                // is signalled only by the call returning, because the response is read as object
                // and dropped.
                var url = $"{APISettings.Registration}/InvitationCode/{code}";
                await _genericRepository.GetAsync<object>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task SubmitRegistrationForm(RegistrationModel registrationModel)
        {
            try
            {
                // The model is posted as the request body with no DTO mapping; object is the
                // response type, and the result is ignored.
                await _genericRepository.PostAsync<RegistrationModel, object>(APISettings.BaseUrl, APISettings.Registration, registrationModel, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
