namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// A note pinned to an object of the project; its Parent is the object it belongs to.
    /// </summary>
    public class InformationPoint : Item
    {
        public InformationPoint(ItemId id) : base(id) { }
    }
}
