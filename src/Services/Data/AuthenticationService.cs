/*
 * Posts either credentials or a token pair to the authentication endpoint and returns the server's
 * AuthenticationResponse. Both calls go through one helper, which builds the path from
 * APISettings.Authentication and an action name and sends no token.
 */
using System.Threading.Tasks;
using PoutryApps.Repository;
using PoutryApps.Settings;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Anonymous login and refresh calls; a 401 answer means rejected and gives null.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IGenericRepository _genericRepository;

        public AuthenticationService(IGenericRepository genericRepository)
        {
            _genericRepository = genericRepository;
        }

        public Task<AuthenticationResponse> Authenticate(string username, string password)
        {
            // The anonymous object serializes to JSON with Username and Password properties.
            return PostAsync("Login", new { Username = username, Password = password });
        }

        public Task<AuthenticationResponse> RefreshToken(string token, string refreshToken)
        {
            return PostAsync("RefreshToken", new { Token = token, RefreshToken = refreshToken });
        }

        private async Task<AuthenticationResponse> PostAsync(string action, object body)
        {
            try
            {
                // Passing a null token makes GenericRepository leave out the Authorization header.
                return await _genericRepository.PostAsync<object, AuthenticationResponse>(APISettings.BaseUrl, $"{APISettings.Authentication}/{action}", body, null);
            }
            catch (ServiceException ex) when (ex.StatusCode == 401)
            {
                // Only status 401 becomes null; every other failure still throws, so callers must
                // handle both a null result and an exception.
                return null;
            }
        }
    }
}
