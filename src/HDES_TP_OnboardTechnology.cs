using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Descriptor of the speed control panel.
    /// </summary>
    public class HDES_TP_OnboardTechnology : AbstractHComponentDescriptor
    {
        public UnitsDisplay LimiterSpeed;

        public UnitsDisplay CruiseControlSpeed;

        public Image LimiterImage;

        public Image CruiseControlImage;

        public Image TempomatArtImage;
    }
}
