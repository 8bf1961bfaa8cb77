// Stand-in for the remote vehicle database, not a client of it: it becomes ready, raising
// OnServiceReady, when the host hands it the vehicle's static info.
using System;
using TellaDor.Services;

namespace VehicleDatabase
{
    public class VehicleService : IVehicleService
    {
        public bool IsServiceReady { get; private set; }

        public UserVehicleHelper RemoteStaticInfo { get; private set; }

        public event Action<IService> OnServiceReady;

        public void SetStaticInfo(UserVehicleHelper staticInfo)
        {
            RemoteStaticInfo = staticInfo;

            IsServiceReady = true;

            OnServiceReady?.Invoke(this);
        }
    }
}
