using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface that bounds the model.
    /// </summary>
    public class Boundary : Surface
    {
        public Boundary(ItemId id) : base(id) { }
    }
}
