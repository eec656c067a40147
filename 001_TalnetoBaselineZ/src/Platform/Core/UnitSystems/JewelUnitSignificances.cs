/*
 * Maps a display unit to the number of decimals its values get, with 2 for any unit not in the
 * table.
 */
using System;
using System.Collections.Generic;
using UnitsNet;
using UnitsNet.Units;

namespace Talneto.BaselineZ.Platform.Core.UnitSystems
{
    /// <summary>
    /// How many decimals a value in a unit is shown with.
    /// </summary>
    public class JewelUnitSignificances
    {
        private const int DefaultSignificance = 2;

        private static readonly Dictionary<Enum, int> s_significances = new Dictionary<Enum, int>
        {
            { LengthUnit.Meter, 1 },
            { LengthUnit.Foot, 1 },
            { LengthUnit.Kilometer, 3 },
            { AngleUnit.Degree, 1 },
            { AngleUnit.Radian, 3 }
        };

        public int GetSignificance(QuantityInfo quantity, Enum unit)
        {
            // The quantity is not consulted and only the unit decides: Kilometer gives 3, while an
            // unlisted unit such as LengthUnit.Centimeter falls back to 2.
            return s_significances.TryGetValue(unit, out var significance) ? significance : DefaultSignificance;
        }
    }
}
