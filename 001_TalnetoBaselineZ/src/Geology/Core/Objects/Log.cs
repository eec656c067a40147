using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// One log curve measured along a well.
    /// </summary>
    public class Log : Item
    {
        public Log(ItemId id) : base(id) { }
    }
}
