/*
 * Password change contract taking a user GUID with the old and new passwords and returning a
 * ChangePasswordResponse.
 */
using System.Threading.Tasks;
using PoutrySharedViewModels.Respone;

namespace PoutryApps.Services.Data
{
    public interface IUserService
    {
        Task<ChangePasswordResponse> ChangePassword(string userGuid, string oldPassword, string newPassword);
    }
}
