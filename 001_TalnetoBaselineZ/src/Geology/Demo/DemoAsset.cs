namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// How many items of one kind a demo project holds.
    /// </summary>
    public class DemoAsset
    {
        public DemoAsset(string contentName, int count)
        {
            ContentName = contentName;
            Count = count;
        }

        public string ContentName { get; }

        public int Count { get; }
    }
}
