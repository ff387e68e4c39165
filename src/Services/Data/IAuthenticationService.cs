using System.Threading.Tasks;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Login and token refresh; a rejected attempt gives a null response.
    /// </summary>
    public interface IAuthenticationService
    {
        Task<AuthenticationResponse> Authenticate(string username, string password);
        Task<AuthenticationResponse> RefreshToken(string token, string refreshToken);
    }
}
