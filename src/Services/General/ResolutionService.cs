using Xamarin.Forms;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Sorts the screen by its width in device-independent units.
    /// </summary>
    public class ResolutionService : IResolutionService
    {
        public bool IsAXSmallDevice()
        {
            return Device.Info.ScaledScreenSize.Width < 340;
        }

        public bool IsASmallDevice()
        {
            return Device.Info.ScaledScreenSize.Width < 380;
        }
    }
}
