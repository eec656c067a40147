/*
 * Declares an Item subclass that adds nothing beyond construction from an ItemId.
 */
namespace Talneto.BaselineZ.Platform.Core.Objects
{
    public class Annotation : Item
    {
        public Annotation(ItemId id) : base(id) { }

    }
}
