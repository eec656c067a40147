using System;
using System.Collections.Generic;
using UnitsNet;

namespace Talneto.BaselineZ.Platform.Core.UnitSystems
{
    /// <summary>
    /// A unit system given as one unit per quantity; other quantities stay in their base unit.
    /// </summary>
    public class JewelUnitSystem : IUnitSystem
    {
        private readonly Dictionary<string, Enum> m_units = new Dictionary<string, Enum>();

        public JewelUnitSystem(string name, params Enum[] units)
        {
            Name = name;
            foreach (var unit in units)
            {
                m_units[unit.GetType().Name] = unit;
            }
        }

        public string Name { get; }

        public Enum GetUnit(QuantityInfo quantity)
        {
            return m_units.TryGetValue(quantity.UnitType.Name, out var unit) ? unit : quantity.BaseUnitInfo.Value;
        }
    }
}
