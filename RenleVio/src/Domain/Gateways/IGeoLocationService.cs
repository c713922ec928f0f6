namespace RenleVio.Domain.Gateways
{
    /// <summary>
    /// Contract to start and stop listening for device location updates.
    /// </summary>
    public interface IGeoLocationService
    {
        void StartListiningForUpdates();

        void StopListiningForUpdates();
    }
}
