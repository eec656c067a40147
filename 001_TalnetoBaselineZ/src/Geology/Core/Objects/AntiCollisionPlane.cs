using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface around a well that other wells must keep clear of.
    /// </summary>
    public class AntiCollisionPlane : Surface
    {
        public AntiCollisionPlane(ItemId id) : base(id) { }
    }
}
