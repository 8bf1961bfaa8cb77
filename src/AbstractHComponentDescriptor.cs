using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the panels' descriptors, with the displays they have in common.
    /// </summary>
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        /// <summary>
        /// A value with its units.
        /// </summary>
        public class UnitsDisplay
        {
            public Text ValueText;

            public Text UnitsText;
        }

        /// <summary>
        /// A needle whose pivot turns from MinAngle at MinValue to MaxAngle at MaxValue.
        /// </summary>
        public class Needle
        {
            public Transform Pivot;

            public float MinValue;

            public float MaxValue;

            public float MinAngle;

            public float MaxAngle;
        }
    }
}
