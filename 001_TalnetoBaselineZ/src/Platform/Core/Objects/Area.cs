namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// An outline of an area on the map.
    /// </summary>
    public class Area : Item
    {
        public Area(ItemId id) : base(id) { }
    }
}
