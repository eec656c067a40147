using System;

namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// Whether the colour legend of the shown properties is visible.
    /// </summary>
    public interface ILegendService
    {
        event Action<bool> OnLegendVisible;

        bool LegendVisible { get; set; }
    }
}
