// Stand-in for Plugin.Geolocator's CrossGeolocator: the current locator, replaceable by the host.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; set; } = new EnvironmentGeolocator();

        // Reports the position in POUTRY_GPS ("lat,lon"), or a fixed point when it is unset.
        private class EnvironmentGeolocator : IGeolocator
        {
            public bool IsGeolocationAvailable => true;

            public bool IsGeolocationEnabled => true;

            public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
            {
                var gps = Environment.GetEnvironmentVariable("POUTRY_GPS");
                if (string.IsNullOrEmpty(gps))
                    return Task.FromResult(new Position(10.762622, 106.660172));

                var parts = gps.Split(',');
                return Task.FromResult(new Position(
                    double.Parse(parts[0], CultureInfo.InvariantCulture),
                    double.Parse(parts[1], CultureInfo.InvariantCulture)));
            }
        }
    }
}
