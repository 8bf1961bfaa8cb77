using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Descriptor of the warning panel; each level bar has six segments.
    /// </summary>
    public class HDES_TP_PressionHeatBatteryOthers : AbstractHComponentDescriptor
    {
        public Image FuelFailure;

        public Image LowCooling;

        public Image MotorPreheating;

        public Image MotorOilPressure;

        public Image BrokenWheel;

        public Image BrokenRearview;

        public Image OverHeatedMotor;

        public Image MotorFailure;

        public Needle HeatNeedle;

        public Needle BarNeedle;

        public Image[] OilLevel;

        public Image[] BatteryLevel;
    }
}
