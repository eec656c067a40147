namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// An information item with a plain text value.
    /// </summary>
    public class InformationItem : IInformationItem
    {
        private readonly string m_value;

        public InformationItem(string name, string value)
        {
            Name = name;
            m_value = value;
        }

        public string Name { get; }

        public string PostFix => null;

        public string GetValue()
        {
            return m_value;
        }
    }
}
