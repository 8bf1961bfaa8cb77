namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Gives the latest reading of each telemetry id, once the vehicle has sent one.
    /// </summary>
    public interface ITelemetryService
    {
        bool TryGetValue(TelemetryId id, out float value);
    }
}
