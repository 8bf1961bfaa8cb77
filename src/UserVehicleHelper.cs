namespace VehicleDatabase
{
    /// <summary>
    /// The vehicle's static info from the vehicle database.
    /// </summary>
    public class UserVehicleHelper
    {
    }
}
