using TellaDor.Services;

namespace VehicleDatabase
{
    /// <summary>
    /// The vehicle database; RemoteStaticInfo holds the vehicle's static info once it is ready.
    /// </summary>
    public interface IVehicleService : IService
    {
        UserVehicleHelper RemoteStaticInfo { get; }
    }
}
