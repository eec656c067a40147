using System;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// The primary pointer and its click events.
    /// </summary>
    public interface IPointerService
    {
        IBaselineZInteractor PrimaryPointer { get; set; }

        event Action<IBaselineZInteractor> OnPointerClicked;
    }
}
