using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// A well core table placed in the project.
    /// </summary>
    public class WellCoreTableItem : Item
    {
        public WellCoreTableItem(ItemId id) : base(id) { }
    }
}
