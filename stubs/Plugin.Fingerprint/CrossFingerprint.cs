// Stand-in for Plugin.Fingerprint's CrossFingerprint: the current sensor, replaceable by the host.
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; set; } = new NoSensorFingerprint();

        /// <summary>
        /// Reports no sensor on every call, where the plugin asks the device's sensor.
        /// </summary>
        private class NoSensorFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(false);

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                return Task.FromResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable });
            }
        }
    }
}
