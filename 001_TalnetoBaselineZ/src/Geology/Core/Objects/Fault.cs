using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface along which the rock has broken and moved.
    /// </summary>
    public class Fault : Surface
    {
        public Fault(ItemId id) : base(id) { }
    }
}
