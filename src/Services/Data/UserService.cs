/*
 * Sends a user's password change to the User/ChangePassword endpoint, authorised with the session
 * token held by the setting service, and returns the server's response.
 */
using System;
using System.Threading.Tasks;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Respone;

namespace PoutryApps.Services.Data
{
    public class UserService : IUserService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public UserService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        /// <summary>
        /// A wrong old password comes back as Result false, not as an error.
        /// </summary>
        public async Task<ChangePasswordResponse> ChangePassword(string userGuid, string oldPassword, string newPassword)
        {
            try
            {
                // The anonymous object is the PUT body, typed as object for the repository's
                // generic call; the user Guid and both passwords travel together in it.
                var body = new { UserGuid = userGuid, OldPassword = oldPassword, NewPassword = newPassword };
                // The path is User/ChangePassword under BaseUrl. Transport and server errors reach
                // the caller unchanged, since the catch only rethrows.
                return await _genericRepository.PutAsync<object, ChangePasswordResponse>(APISettings.BaseUrl, $"{APISettings.User}/ChangePassword", body, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
