using System;
using UnitsNet;

namespace Talneto.BaselineZ.Platform.Core.UnitSystems
{
    /// <summary>
    /// A unit system: the unit it shows each quantity in.
    /// </summary>
    public interface IUnitSystem
    {
        Enum GetUnit(QuantityInfo quantity);
    }
}
