using UnitsNet;

namespace Talneto.BaselineZ.Platform.Core.PropertyTemplates
{
    /// <summary>
    /// A named kind of value, such as a depth or a dip angle, and the physical quantity it is
    /// measured in. Values are kept in the quantity's base unit.
    /// </summary>
    public class JewelPropertyTemplate
    {
        public static readonly JewelPropertyTemplate Depth = new JewelPropertyTemplate("Depth", Length.Info);
        public static readonly JewelPropertyTemplate Distance = new JewelPropertyTemplate("Distance", Length.Info);
        public static readonly JewelPropertyTemplate Thickness = new JewelPropertyTemplate("Thickness", Length.Info);
        public static readonly JewelPropertyTemplate Angle = new JewelPropertyTemplate("Angle", UnitsNet.Angle.Info);
        public static readonly JewelPropertyTemplate DipAzimuth = new JewelPropertyTemplate("Dip azimuth", UnitsNet.Angle.Info);

        public static readonly JewelPropertyTemplate[] All = { Depth, Distance, Thickness, Angle, DipAzimuth };

        public JewelPropertyTemplate(string name, QuantityInfo quantity)
        {
            Name = name;
            Quantity = quantity;
        }

        public string Name { get; }

        /// <summary>
        /// The quantity, or null for a value without a unit.
        /// </summary>
        public QuantityInfo Quantity { get; }
    }
}
