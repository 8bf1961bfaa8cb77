namespace VehicleDynamics
{
    /// <summary>
    /// The vehicle's speed control device; telemetry sends the numbers of its mode and status.
    /// </summary>
    public class SpeedControlDevice
    {
        public enum Mode
        {
            None,
            SpeedLimiter,
            CruiseControl
        }

        public enum Status
        {
            Deactive,
            Preselected,
            Active
        }
    }
}
