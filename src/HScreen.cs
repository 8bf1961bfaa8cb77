using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The HUD screen: on Start it initializes each panel with the descriptor at the same index.
    /// </summary>
    public class HScreen : MonoBehaviour, IHScreen
    {
        public GenericPanelHandlerPI[] Panels;

        public AbstractHComponentDescriptor[] Descriptors;

        private void Start()
        {
            for (int i = 0; i < Panels.Length; i++)
            {
                Panels[i].InitializeComponent(this, Descriptors[i]);
            }
        }
    }
}
