/*
 * Readings are numbered from 0 in declaration order, and Program parses them by name.
 */
namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// The vehicle readings that the telemetry service holds.
    /// </summary>
    public enum TelemetryId
    {
        EngineRunning,
        /// <summary>
        /// Panels read -1 as key off and 0 as ignition.
        /// </summary>
        IgnitionKey,
        TargetSpeedInKmH,
        SpeedControlDeviceMode,
        SpeedControlDeviceStatus,
        IsTriyingMoveFasterThanSpeedLimit,
        BatteryFailure,
        OilFailure,
        FuelFailure,
        LowCooling,
        MotorPreheating,
        MotorOilPressure,
        BrokenWheel,
        BrokenRearview,
        Overheating,
        EngineFailure,
        NoFuel,
        MotorOilTem,
        BrakePressure
    }
}
