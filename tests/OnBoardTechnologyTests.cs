/*
 * Checks the speed control panel through the host, with readings set before Start so that it
 * starts with the key at ignition and the engine running. The mode and status numbers follow the
 * declared order of SpeedControlDevice's enums: mode 1 is SpeedLimiter, mode 2 is CruiseControl,
 * and status 0, 1 and 2 are Deactive, Preselected and Active. Each Wait(0.1f) plays two frames.
 */
using TellaDor.Example;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;
using Xunit;
using static TellaDor.Services.Telemetry.TelemetryId;

namespace TellaDor.Tests
{
    /// <summary>
    /// The speed control panel as the screen starts it, with the engine running.
    /// </summary>
    public class OnBoardTechnologyTests
    {
        /// <summary>
        /// A new host for each test, though Time.time carries on from earlier tests.
        /// </summary>
        private readonly Host _host = new Host();

        private HDES_TP_OnboardTechnology Panel => _host.OnboardTechnology;

        public OnBoardTechnologyTests()
        {
            _host.Vehicles.SetStaticInfo(new UserVehicleHelper());

            Set(IgnitionKey, 0);

            Set(EngineRunning, 1);

            Set(TargetSpeedInKmH, 89.9f);

            // Start comes last, so SetInitialValues already sees the key at ignition and the
            // engine running.
            _host.Start();
        }

        private void Set(TelemetryId id, float value)
        {
            _host.Telemetry.SetValue(id, value);
        }

        [Fact]
        public void ActiveLimiterShowsItsIconAndSpeedAndIsRedOnlyWhilePushedPast()
        {
            Set(SpeedControlDeviceMode, 1);

            Set(SpeedControlDeviceStatus, 2);

            _host.Wait(0.1f);

            // White means shown and not red.
            Assert.Equal(Color.white, Panel.LimiterImage.color);

            // The target speed of 89.9 is expected to show as 89, in the same mspace tags that the
            // host's texts start with.
            Assert.Equal("<mspace=0.6em>89</mspace>", Panel.LimiterSpeed.ValueText.text);

            Assert.True(Host.IsShown(Panel.LimiterSpeed.ValueText));

            // The icon is expected to turn red only while the driver pushes past the limit, and
            // back to white once the reading is 0.
            Set(IsTriyingMoveFasterThanSpeedLimit, 1);

            _host.Wait(0.1f);

            Assert.Equal(Color.red, Panel.LimiterImage.color);

            Set(IsTriyingMoveFasterThanSpeedLimit, 0);

            _host.Wait(0.1f);

            Assert.Equal(Color.white, Panel.LimiterImage.color);
        }

        [Fact]
        public void PreselectedIconBlinksWithoutSpeedsUntilTheDeviceIsOff()
        {
            Set(SpeedControlDeviceMode, 1);

            Set(SpeedControlDeviceStatus, 1);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.LimiterImage));

            // While the device is preselected, neither speed is expected to show.
            Assert.False(Host.IsShown(Panel.LimiterSpeed.ValueText));

            Assert.False(Host.IsShown(Panel.CruiseControlSpeed.ValueText));

            // The icon is expected to be hidden 0.5 s after preselection and shown again at 0.8 s,
            // so it blinks.
            _host.Wait(0.4f);

            Assert.False(Host.IsShown(Panel.LimiterImage));

            _host.Wait(0.3f);

            Assert.True(Host.IsShown(Panel.LimiterImage));

            // After deactivation the icon is expected to stay hidden a full second later, not to
            // stop partway through a blink.
            Set(SpeedControlDeviceStatus, 0);

            _host.Wait(1f);

            Assert.False(Host.IsShown(Panel.LimiterImage));
        }

        [Fact]
        public void ModeSwitchLeavesNoOtherIconOrSpeed()
        {
            Set(SpeedControlDeviceMode, 1);

            Set(SpeedControlDeviceStatus, 1);

            _host.Wait(0.1f);

            // Switching from a preselected limiter to cruise control is expected to show only the
            // cruise icon. The limiter icon must stay hidden through the following 0.6 s as well,
            // so no blink of the limiter is left over.
            Set(SpeedControlDeviceMode, 2);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.CruiseControlImage));

            Assert.False(Host.IsShown(Panel.LimiterImage));

            _host.Wait(0.6f);

            Assert.False(Host.IsShown(Panel.LimiterImage));

            // Both readings change before the next frame, so the panel sees an active limiter at
            // once. No cruise icon or speed is expected to remain.
            Set(SpeedControlDeviceStatus, 2);

            Set(SpeedControlDeviceMode, 1);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.LimiterSpeed.ValueText));

            Assert.False(Host.IsShown(Panel.CruiseControlImage));

            Assert.False(Host.IsShown(Panel.CruiseControlSpeed.ValueText));
        }

        [Fact]
        public void RedIsClearedWhenTheLimiterStops()
        {
            Set(SpeedControlDeviceMode, 1);

            Set(SpeedControlDeviceStatus, 2);

            Set(IsTriyingMoveFasterThanSpeedLimit, 1);

            _host.Wait(0.1f);

            // The red limiter is stopped and then preselected again; the icon is expected back in
            // white, not red.
            Set(SpeedControlDeviceStatus, 0);

            _host.Wait(0.1f);

            Set(SpeedControlDeviceStatus, 1);

            _host.Wait(0.1f);

            Assert.Equal(Color.white, Panel.LimiterImage.color);
        }

        [Fact]
        public void EngineStopClearsTheDeviceAndTheKeyAtIgnitionShowsItAgain()
        {
            Set(SpeedControlDeviceMode, 2);

            Set(SpeedControlDeviceStatus, 2);

            _host.Wait(0.1f);

            // The engine stops with the key still at ignition. The cruise display is expected to
            // clear even though the readings still say active.
            Set(EngineRunning, 0);

            _host.Wait(0.1f);

            Assert.False(Host.IsShown(Panel.CruiseControlImage));

            Assert.False(Host.IsShown(Panel.CruiseControlSpeed.ValueText));

            // Turning the key off and back to ignition is expected to show the still-active cruise
            // icon and speed again.
            Set(IgnitionKey, -1);

            _host.Wait(0.1f);

            Set(IgnitionKey, 0);

            _host.Wait(0.1f);

            Assert.True(Host.IsShown(Panel.CruiseControlImage));

            Assert.True(Host.IsShown(Panel.CruiseControlSpeed.ValueText));
        }
    }
}
