namespace Talneto.BaselineZPlatform.Platform.Platform.Unity.Systems.UI_System.Misc_Components
{
    /// <summary>
    /// The shape of the aura around the user that the menus sit on.
    /// </summary>
    public enum UIAuraShapeOption
    {
        Cylinder,
        CylinderAdvanced
    }
}
