using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// View model of a well core table.
    /// </summary>
    public class WellCoreTableViewModel : IItemViewModel
    {
        public WellCoreTableViewModel(WellCoreTableItem item)
        {
            Item = item;
        }

        public Item Item { get; }
    }
}
