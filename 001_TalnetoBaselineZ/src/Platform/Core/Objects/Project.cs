/*
 * Keeps the list of items in an open project and tells subscribers about each change.
 */
using System;
using System.Collections.Generic;

namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// The items of an open project; adding or removing one raises an event.
    /// </summary>
    public class Project : Item
    {
        private readonly List<Item> m_items = new List<Item>();

        public Project(ItemId id) : base(id)
        {
        }

        public event Action<Item> ItemAdded;

        public event Action<Item> ItemRemoved;

        public IReadOnlyList<Item> Items => m_items;

        public void Add(Item item)
        {
            // Adding an item that is already present does nothing and raises no event; Item does
            // not override Equals, so presence means the same instance.
            if (m_items.Contains(item))
            {
                return;
            }

            m_items.Add(item);
            ItemAdded?.Invoke(item);
        }

        public void Remove(Item item)
        {
            // ItemRemoved fires only when the item was actually in the list.
            if (m_items.Remove(item))
            {
                ItemRemoved?.Invoke(item);
            }
        }
    }
}
