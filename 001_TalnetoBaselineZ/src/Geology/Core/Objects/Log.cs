using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// One log curve measured along a well; it belongs to the log set it is a child of.
    /// </summary>
    public class Log : Item
    {
        public Log(ItemId id) : base(id) { }

        public ItemId LogSet => Parent?.ItemId;
    }
}
