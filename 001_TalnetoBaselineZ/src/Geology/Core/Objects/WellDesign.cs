namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// The plan a target belongs to: the well bore drilled to it.
    /// </summary>
    public class WellDesign
    {
        public WellBore WellBore { get; set; }
    }
}
