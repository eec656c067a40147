using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// The logs measured along a well.
    /// </summary>
    public class LogSet : Item
    {
        public LogSet(ItemId id) : base(id) { }
    }
}
