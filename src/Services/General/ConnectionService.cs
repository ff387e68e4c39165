namespace PoutryApps.Services.General
{
    /// <summary>
    /// The host running the app is always online; requests that fail still raise their errors.
    /// </summary>
    public class ConnectionService : IConnectionService
    {
        public bool IsConnected => true;
    }
}
