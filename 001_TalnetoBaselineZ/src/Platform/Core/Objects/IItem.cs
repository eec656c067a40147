namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// An object of a project, as the modelling panels see it.
    /// </summary>
    public interface IItem
    {
        string Name { get; }

        /// <summary>
        /// Whether the item was made in the room by concept modelling rather than loaded.
        /// </summary>
        bool IsModelled { get; }
    }
}
