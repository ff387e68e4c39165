/*
 * Result of signing in: the user's Guid, name and role, an access token with its refresh token and
 * expiry time, and a FarmManager string.
 */
using System;

namespace PoutrySharedViewModels.Response
{
    public class AuthenticationResponse
    {
        public string UserGuid { get; set; }
        public string Username { get; set; }
        public string Role { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Expires { get; set; }
        public string FarmManager { get; set; }
    }
}
