/*
 * Carries the stage of a pointer's click-and-hold and the interactor doing it to handlers of
 * ControllerInputService's click-and-hold event.
 */
using System;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// How far a pointer's click-and-hold has come.
    /// </summary>
    public enum ClickAndHoldType
    {
        started,
        achieved
    }

    /// <summary>
    /// Both values are set once by the constructor and are read-only afterwards.
    /// </summary>
    public class ClickAndHoldEventArgs : EventArgs
    {
        public ClickAndHoldEventArgs(ClickAndHoldType clickAndHoldType, IBaselineZInteractor baselineZInteractor)
        {
            ClickAndHoldType = clickAndHoldType;
            BaselineZInteractor = baselineZInteractor;
        }

        public ClickAndHoldType ClickAndHoldType { get; }

        public IBaselineZInteractor BaselineZInteractor { get; }
    }
}
