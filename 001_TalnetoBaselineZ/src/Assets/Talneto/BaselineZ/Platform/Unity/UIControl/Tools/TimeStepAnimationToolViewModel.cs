using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools
{
    /// <summary>
    /// View model of the time step animation tool's state in the project.
    /// </summary>
    public class TimeStepAnimationToolViewModel : IItemViewModel
    {
        public TimeStepAnimationToolViewModel(TimeStepAnimationToolItem item)
        {
            Item = item;
        }

        public Item Item { get; }

        /// <summary>
        /// The tool's state stored in the project.
        /// </summary>
        public class TimeStepAnimationToolItem : Item
        {
            public TimeStepAnimationToolItem(ItemId id) : base(id) { }
        }
    }
}
