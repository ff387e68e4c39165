/*
 * Location contract: an awaitable permission check and a position read that returns the Geolocator
 * plugin's Position type.
 */
using Plugin.Geolocator.Abstractions;
using System.Threading.Tasks;

namespace PoutryApps.Services.General
{
    public interface IGeolocatorService
    {
        Task CheckPermission();
        Task<Position> GetPosition();
    }
}
