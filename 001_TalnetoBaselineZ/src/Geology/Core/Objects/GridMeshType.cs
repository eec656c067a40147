namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// The meshes a 3D grid is drawn with: the whole grid, its I, J and K slices, its fences and its
    /// faults.
    /// </summary>
    public enum GridMeshType
    {
        Full,
        I,
        J,
        K,
        IFence,
        JFence,
        Faults
    }
}
