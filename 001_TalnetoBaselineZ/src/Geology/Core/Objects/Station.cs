namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A point of a well path, at its measured depth along the well.
    /// </summary>
    public class Station
    {
        public double MD { get; set; }
    }
}
