using UnitsNet.Units;

namespace Talneto.BaselineZ.Platform.Core.UnitSystems
{
    /// <summary>
    /// The unit systems the user can choose: Field and Field/UTM show lengths in feet, Metric in
    /// metres, and SI also gives angles in radians.
    /// </summary>
    public static class JewelUnitSystems
    {
        public static readonly IUnitSystem Field = new JewelUnitSystem("Field", LengthUnit.Foot, AngleUnit.Degree);

        public static readonly IUnitSystem FieldUTM = new JewelUnitSystem("Field/UTM", LengthUnit.Foot, AngleUnit.Degree);

        public static readonly IUnitSystem Metric = new JewelUnitSystem("Metric", LengthUnit.Meter, AngleUnit.Degree);

        public static readonly IUnitSystem SI = new JewelUnitSystem("SI", LengthUnit.Meter, AngleUnit.Radian);
    }
}
