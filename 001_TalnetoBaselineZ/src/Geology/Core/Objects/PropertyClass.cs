namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A class of a discrete property, such as a facies: its name and the value cells of the class
    /// hold.
    /// </summary>
    public class PropertyClass
    {
        public string Name { get; set; }

        public int Value { get; set; }
    }
}
