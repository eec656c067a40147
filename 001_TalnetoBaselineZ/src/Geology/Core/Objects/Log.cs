using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// One log curve measured along a well: a value at each measured depth; it belongs to the log
    /// set it is a child of.
    /// </summary>
    public class Log : Item
    {
        public Log(ItemId id) : base(id) { }

        public float[] Depths { get; set; } = new float[0];

        public float[] Values { get; set; } = new float[0];

        public ItemId LogSet => Parent?.ItemId;
    }
}
