using System;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.Modeling
{
    /// <summary>
    /// How a modelling menu's button shows its action: an icon and a tooltip.
    /// </summary>
    [Serializable]
    public class ModelingInfo
    {
        [SerializeField] private Sprite m_icon;
        [SerializeField] private string m_tooltip;

        public Sprite Icon => m_icon;

        public string Tooltip => m_tooltip;
    }
}
