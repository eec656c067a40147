using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface of any other kind.
    /// </summary>
    public class GenericSurface : Surface
    {
        public GenericSurface(ItemId id) : base(id) { }
    }
}
