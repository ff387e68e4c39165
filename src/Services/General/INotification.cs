/*
 * Notification contract whose id parameter defaults to 0 when callers omit it.
 */
namespace PoutryApps.Services.General
{
    public interface INotification
    {
        void CreateNotification(string title, string message, int id = 0);
    }
}
