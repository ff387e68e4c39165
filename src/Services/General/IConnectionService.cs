/*
 * Exposes a connectivity flag through a single get-only property.
 */
namespace PoutryApps.Services.General
{
    public interface IConnectionService
    {
        bool IsConnected { get; }
    }
}
