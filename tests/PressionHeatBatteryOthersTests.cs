/*
 * Checks the warning panel of a started Host by writing telemetry values, advancing time with
 * Wait, and reading back which lights are shown, the text from Host.Show and the needle angles.
 * Each test builds its own Host with the ignition key at 0. Most tests call Start, which gives the
 * vehicle service its static info before starting the host; the last test reverses that order.
 */
using TellaDor.Example;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using VehicleDatabase;
using Xunit;
using static TellaDor.Services.Telemetry.TelemetryId;

namespace TellaDor.Tests
{
    /// <summary>
    /// The warning panel as the screen starts it, with the key at ignition.
    /// </summary>
    public class PressionHeatBatteryOthersTests
    {
        private readonly Host _host = new Host();

        private HDES_TP_PressionHeatBatteryOthers Panel => _host.PressionHeatBatteryOthers;

        public PressionHeatBatteryOthersTests()
        {
            // Every test begins at ignition position 0; the key-off test later moves the key to
            // -1.
            Set(IgnitionKey, 0);
        }

        private void Set(TelemetryId id, float value)
        {
            _host.Telemetry.SetValue(id, value);
        }

        private void Start()
        {
            _host.Vehicles.SetStaticInfo(new UserVehicleHelper());

            _host.Start();
        }

        [Fact]
        public void LightsAndBarsFollowTheReadings()
        {
            Start();

            Set(FuelFailure, 1);

            Set(LowCooling, 1);

            Set(EngineFailure, 1);

            Set(Overheating, 1);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.FuelFailure));

            Assert.True(Host.IsShown(Panel.LowCooling));

            Assert.True(Host.IsShown(Panel.MotorFailure));

            Assert.True(Host.IsShown(Panel.OverHeatedMotor));

            Set(FuelFailure, 0);

            Set(LowCooling, 0);

            // FuelFailure is cleared here yet still asserted lit below, so NoFuel alone keeps that
            // light on, while LowCooling goes out.
            Set(NoFuel, 1);

            Set(EngineRunning, 1);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.FuelFailure));

            Assert.False(Host.IsShown(Panel.LowCooling));

            Assert.Contains("OilLevel 4/6, BatteryLevel 5/6", Host.Show(Panel));
        }

        [Fact]
        public void KeyOffWithTheEngineStoppedDarkensEveryLightAndEmptiesTheBars()
        {
            Start();

            Set(EngineRunning, 1);

            Set(LowCooling, 1);

            Set(EngineFailure, 1);

            Set(NoFuel, 1);

            _host.Wait(0.1f);

            Set(EngineRunning, 0);

            Set(IgnitionKey, -1);

            _host.Wait(0.1f);

            // Once the key is at -1 with the engine stopped, no light may read on in the text from
            // Host.Show, and both bars drop to 0 of 6.
            Assert.DoesNotContain(" on", Host.Show(Panel));

            Assert.Contains("OilLevel 0/6, BatteryLevel 0/6", Host.Show(Panel));
        }

        [Fact]
        public void MotorFailureStaysLitWhileOverheatingAndGoesOutWhenBothClearTogether()
        {
            Start();

            Set(EngineFailure, 1);

            Set(Overheating, 1);

            _host.Wait(0.1f);

            // Clearing EngineFailure while Overheating stays set must leave MotorFailure lit.
            Set(EngineFailure, 0);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.MotorFailure));

            Set(EngineFailure, 1);

            _host.Wait(0.1f);

            Set(EngineFailure, 0);

            Set(Overheating, 0);

            _host.Wait(0.1f);

            Assert.False(Host.IsShown(Panel.MotorFailure));
        }

        [Fact]
        public void NeedlesTurnOnlyWhileTheEngineRunsAndRestWhenItStops()
        {
            Start();

            Set(MotorOilTem, 90);

            Set(BrakePressure, 2);

            _host.Wait(0.1f);

            // With the engine stopped, the heat needle rests at 90 degrees whatever MotorOilTem
            // reads.
            Assert.Equal(90f, Panel.HeatNeedle.Pivot.localEulerAngles.z);

            Set(EngineRunning, 1);

            Set(MotorOilTem, 115);

            _host.Wait(0.1f);

            // After 0.1 s at 115 the needle is at 45, and after 0.5 s more it reaches -45, so it
            // moves toward its target over time rather than jumping there.
            Assert.Equal(45f, Panel.HeatNeedle.Pivot.localEulerAngles.z);

            _host.Wait(0.5f);

            Assert.Equal(-45f, Panel.HeatNeedle.Pivot.localEulerAngles.z);

            Assert.Equal(54f, Panel.BarNeedle.Pivot.localEulerAngles.z, 3);

            Set(EngineRunning, 0);

            _host.Wait(0.05f);

            // Both needles are back at rest at 90 within 0.05 s of the engine stopping.
            Assert.Equal(90f, Panel.HeatNeedle.Pivot.localEulerAngles.z);

            Assert.Equal(90f, Panel.BarNeedle.Pivot.localEulerAngles.z);
        }

        [Fact]
        public void PanelStartsWhenTheVehicleInfoArrivesLate()
        {
            _host.Start();

            _host.Wait(0.1f);

            // Before static info arrives the heat needle sits at 0; it reads 90 as soon as
            // SetStaticInfo is called, with no Wait in between.
            Assert.Equal(0f, Panel.HeatNeedle.Pivot.localEulerAngles.z);

            _host.Vehicles.SetStaticInfo(new UserVehicleHelper());

            Assert.Equal(90f, Panel.HeatNeedle.Pivot.localEulerAngles.z);

            Set(LowCooling, 1);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.LowCooling));
        }
    }
}
