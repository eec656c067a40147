using System;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZHead.ControllerInput
{
    /// <summary>
    /// Represents a pointer color associated with a specific manipulation mode.
    /// </summary>
    [Serializable]
    public class ControllerPointerColor
    {
        [SerializeField] private ManipulationMode m_mode;
        /// <summary>
        /// The manipulation mode associated with the controller of HEAD.
        /// </summary>
        public ManipulationMode Mode => m_mode;

        /// <summary>
        /// The color of the controller in HEAD.
        /// </summary>
        public Color Color => m_color;

        [SerializeField] private Color m_color = Color.white;
    }
}
