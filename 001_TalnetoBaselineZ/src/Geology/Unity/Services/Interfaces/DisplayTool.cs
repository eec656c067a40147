/*
 * Tools the pointer ray tip can show; None means no tool.
 */
namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    public enum DisplayTool
    {
        None,
        Measurement
    }
}
