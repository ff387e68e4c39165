/*
 * Two synchronous bool queries named for device size classes.
 */
namespace PoutryApps.Services.General
{
    public interface IResolutionService
    {
        bool IsAXSmallDevice();
        bool IsASmallDevice();
    }
}
