namespace Talneto.BaselineZ.Geology.Core.Objects.Interfaces
{
    /// <summary>
    /// A surface that picks can be added to.
    /// </summary>
    public interface ISurface
    {
    }
}
