using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface of the geological model, shown as a triangle mesh.
    /// </summary>
    public abstract class Surface : Item
    {
        protected Surface(ItemId id) : base(id) { }
    }
}
