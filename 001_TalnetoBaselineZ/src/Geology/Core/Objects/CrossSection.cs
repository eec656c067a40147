using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A vertical cross section through the model.
    /// </summary>
    public class CrossSection : Item
    {
        public CrossSection(ItemId id) : base(id) { }
    }
}
