using System;

namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// The tool shown at the tip of the pointer ray.
    /// </summary>
    public interface IRayTipToolsService
    {
        event EventHandler<DisplayToolEventArgs> OnDisplayToolChanged;

        DisplayTool Tool { get; set; }
    }
}
