namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// What a held pointer does to the object it grabbed.
    /// </summary>
    public enum ManipulationMode
    {
        Move,
        Pan,
        Rotate,
        Scale
    }
}
