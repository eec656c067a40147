/*
 * Event data carrying both the previous and the new 3D control mode, so handlers can react to the
 * transition and not only to its result.
 */
using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    public class Control3DEventArgs : EventArgs
    {
        public Control3DEventArgs(Control3DMode previousControl3DMode, Control3DMode control3DMode)
        {
            PreviousControl3DMode = previousControl3DMode;
            Control3DMode = control3DMode;
        }

        public Control3DMode PreviousControl3DMode { get; }
        public Control3DMode Control3DMode { get; }
    }
}
