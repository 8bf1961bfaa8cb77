/*
 * Drives the whole host with telemetry readings. It checks that a light stays out while the key is
 * off and the engine is stopped. It then checks that the light follows its reading once the key is
 * at ignition or the engine runs.
 */
using TellaDor.Example;
using VehicleDatabase;
using Xunit;
using static TellaDor.Services.Telemetry.TelemetryId;

namespace TellaDor.Tests
{
    /// <summary>
    /// The panels' base: the key and engine readings decide when the lights follow telemetry.
    /// </summary>
    public class GenericPanelHandlerPITests
    {
        [Fact]
        public void LightsFollowTheirReadingsUnlessTheKeyIsOffWithTheEngineStopped()
        {
            var host = new Host();

            host.Vehicles.SetStaticInfo(new UserVehicleHelper());

            host.Start();

            // With no key reading the panel starts with key -1 and stays dark, so the reading of 1
            // is expected not to show.
            host.Telemetry.SetValue(LowCooling, 1);

            host.Wait(0.1f);

            Assert.False(Host.IsShown(host.PressionHeatBatteryOthers.LowCooling));

            // Key at ignition with the engine stopped: every light is expected to be redrawn from
            // its reading.
            host.Telemetry.SetValue(IgnitionKey, 0);

            host.Wait(0.1f);

            Assert.True(Host.IsShown(host.PressionHeatBatteryOthers.LowCooling));

            host.Telemetry.SetValue(EngineRunning, 1);

            // With the engine running, key -1 no longer darkens the panel, so the light is
            // expected to follow its readings of 0 and then 1.
            host.Telemetry.SetValue(IgnitionKey, -1);

            host.Telemetry.SetValue(LowCooling, 0);

            host.Wait(0.1f);

            Assert.False(Host.IsShown(host.PressionHeatBatteryOthers.LowCooling));

            host.Telemetry.SetValue(LowCooling, 1);

            host.Wait(0.1f);

            Assert.True(Host.IsShown(host.PressionHeatBatteryOthers.LowCooling));
        }
    }
}
