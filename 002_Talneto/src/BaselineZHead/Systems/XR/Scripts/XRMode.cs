namespace Talneto.BaselineZHead.Systems.XR.Scripts
{
    /// <summary>
    /// How the PC app is viewed: on the desktop, in VR, or on an Immersa wall.
    /// </summary>
    public enum XRMode
    {
        Disabled,
        VR,
        Immersa
    }
}
