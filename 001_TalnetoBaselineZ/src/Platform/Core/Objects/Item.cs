using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// An object of a project, such as a well, a surface or an information point. Items form a tree
    /// through Parent.
    /// </summary>
    [Serializable]
    public class Item : IItem
    {
        public Item(ItemId id)
        {
            ItemId = id;
        }

        public ItemId ItemId { get; }

        public string Name { get; set; }

        public string Category { get; set; }

        public bool IsModelled { get; set; }

        public Item Parent { get; set; }

        /// <summary>
        /// Position in project coordinates.
        /// </summary>
        public Vector3 Location { get; set; }

        /// <summary>
        /// Measured depth along the parent well, 0 for points on a surface.
        /// </summary>
        public float MD { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name} {Name} ({ItemId})";
        }
    }
}
