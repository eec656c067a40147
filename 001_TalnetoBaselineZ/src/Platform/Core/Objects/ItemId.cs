/*
 * Wraps an id string so ids compare by their text and can be passed where a string is expected;
 * the implicit conversions in both directions map null to null.
 */
using System;

namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// The id of a project item; it converts to and from its text, and two ids with the same text
    /// are equal.
    /// </summary>
    [Serializable]
    public class ItemId : IEquatable<ItemId>
    {
        public ItemId(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public static implicit operator string(ItemId itemId)
        {
            return itemId?.Id;
        }

        public static implicit operator ItemId(string id)
        {
            return id == null ? null : new ItemId(id);
        }

        public bool Equals(ItemId other)
        {
            return !ReferenceEquals(other, null) && Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            // Besides another ItemId, a plain string with the same text also counts as equal here.
            return obj is ItemId other ? Equals(other) : obj is string text && Id == text;
        }

        public override int GetHashCode()
        {
            // Ids with equal text give equal hashes. A null Id hashes to 0, and two ids with null
            // text are equal.
            return Id?.GetHashCode() ?? 0;
        }

        public static bool operator ==(ItemId a, ItemId b)
        {
            // Checks null on the left before calling Equals, so two null ids are equal and a null
            // never equals a non-null id.
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(ItemId a, ItemId b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
