/*
 * Gets the device position through the geolocator plug-in, after checking that geolocation is both
 * available and switched on.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// The device position through the geolocator plug-in.
    /// </summary>
    public class GeolocatorService : IGeolocatorService
    {
        public Task CheckPermission()
        {
            if (!CrossGeolocator.Current.IsGeolocationAvailable || !CrossGeolocator.Current.IsGeolocationEnabled)
            {
                // The message is a resource key, so ExceptionHandlerService translates it when it
                // shows Message.
                throw new SystemException("str_PermissionLocationDenied");
            }
            return Task.CompletedTask;
        }

        public async Task<Position> GetPosition()
        {
            await CheckPermission();
            // Waits up to 10 seconds for a fix.
            return await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
        }
    }
}
