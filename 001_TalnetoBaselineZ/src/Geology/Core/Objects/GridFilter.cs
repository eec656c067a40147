using System.Collections.Generic;
using System.Linq;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// Which cells of a grid are drawn: while active, those whose value of each named property is one of
    /// its class values. Filters that filter alike are equal.
    /// </summary>
    public class GridFilter
    {
        public bool IsGridFilterActive { get; set; }

        public Dictionary<string, List<int>> GridFilters { get; set; } = new Dictionary<string, List<int>>();

        public override bool Equals(object obj)
        {
            return obj is GridFilter other && IsGridFilterActive == other.IsGridFilterActive && GridFilters.Count == other.GridFilters.Count
                   && GridFilters.All(filter => other.GridFilters.TryGetValue(filter.Key, out var values) && values.OrderBy(v => v).SequenceEqual(filter.Value.OrderBy(v => v)));
        }

        public override int GetHashCode()
        {
            return IsGridFilterActive.GetHashCode() ^ GridFilters.Count;
        }
    }
}
