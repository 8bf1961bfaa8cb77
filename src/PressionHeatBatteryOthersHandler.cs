/*
 * Draws the warning panel's parts on its descriptor. Needle values go to the shared NeedleHandler,
 * which turns them over frames. Level bars are set at once by lighting a number of leading
 * segments. The breakdown lights are shown or hidden through GenericPanelHandlerPI.SetActive.
 * SetInitialValues snaps everything to rest without animation.
 */
using TellaDor.Services;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// Draws the warning panel's needles, oil and battery level bars and breakdown lights.
    /// </summary>
    public class PressionHeatBatteryOthersHandler
    {
        private HDES_TP_PressionHeatBatteryOthers _descriptor;

        private NeedleHandler _needleHandler;

        public PressionHeatBatteryOthersHandler(HDES_TP_PressionHeatBatteryOthers descriptor,
            ICoroutineService coroutineService, UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
        {
            _descriptor = descriptor;
            // Shared handler; its turns are started and stopped per needle, so both needles can
            // move at the same time.
            _needleHandler = needleHandler;
        }

        /// <summary>
        /// Needles at rest, both bars empty and the breakdown lights out.
        /// </summary>
        public void SetInitialValues()
        {
            // Both needles jump to their MinAngle, and any turn still running is stopped.
            _needleHandler.ResetNeedle(_descriptor.HeatNeedle);

            _needleHandler.ResetNeedle(_descriptor.BarNeedle);

            // Level 0 puts every segment out.
            OnOilLevel(0);

            OnBatteryLevel(0);

            UpdateEngineFailure(false);

            UpdateOverheating(false);

            UpdateNoFuel(false);
        }

        public void OnOilLevel(int level)
        {
            SetLevel(_descriptor.OilLevel, level);
        }

        public void OnBatteryLevel(int level)
        {
            SetLevel(_descriptor.BatteryLevel, level);
        }

        /// <summary>
        /// Values outside 40 to 140 on the host's heat needle are clamped before the target angle
        /// is worked out.
        /// </summary>
        public void SetHeatNeedle(float value)
        {
            _needleHandler.SetNeedle(_descriptor.HeatNeedle, value);
        }

        public void SetBarNeedle(float value)
        {
            _needleHandler.SetNeedle(_descriptor.BarNeedle, value);
        }

        public void UpdateEngineFailure(bool value)
        {
            GenericPanelHandlerPI.SetActive(_descriptor.MotorFailure, value);
        }

        public void UpdateOverheating(bool value)
        {
            // A descriptor without this light is skipped. The other lights here must be set.
            if (_descriptor.OverHeatedMotor.IsNotNull())
            {
                GenericPanelHandlerPI.SetActive(_descriptor.OverHeatedMotor, value);
            }
        }

        public void UpdateNoFuel(bool value)
        {
            GenericPanelHandlerPI.SetActive(_descriptor.FuelFailure, value);
        }

        /// <summary>
        /// Lights the first level segments of the bar and puts the others out.
        /// </summary>
        private void SetLevel(Image[] segments, int level)
        {
            // Level 4 on six segments lights segments 0 to 3 and puts 4 and 5 out. Level 0 or
            // below lights none, and 6 or more lights all.
            for (int i = 0; i < segments.Length; i++)
            {
                GenericPanelHandlerPI.SetActive(segments[i], i < level);
            }
        }
    }
}
