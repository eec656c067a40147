/*
 * Carries the newly set ray-tip tool to OnDisplayToolChanged handlers; fixed at construction.
 */
using System;

namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    public class DisplayToolEventArgs : EventArgs
    {
        public DisplayToolEventArgs(DisplayTool displayTool)
        {
            DisplayTool = displayTool;
        }

        public DisplayTool DisplayTool { get; }
    }
}
