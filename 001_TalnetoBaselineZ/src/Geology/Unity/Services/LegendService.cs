/*
 * Holds the legend's visibility and announces every assignment through OnLegendVisible.
 */
using System;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// The colour legend of the shown properties.
    /// </summary>
    public class LegendService : ILegendService
    {
        private bool m_legendVisible;

        public event Action<bool> OnLegendVisible;

        public bool LegendVisible
        {
            get => m_legendVisible;
            set
            {
                // The field is set first so handlers read the new value, and repeating the same
                // value still notifies.
                m_legendVisible = value;
                OnLegendVisible?.Invoke(value);
            }
        }
    }
}
