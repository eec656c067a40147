using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface between two layers of rock.
    /// </summary>
    public class Horizon : Surface
    {
        public Horizon(ItemId id) : base(id) { }
    }
}
