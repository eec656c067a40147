/*
 * Keeps a float value with a property template name, giving it back as plain invariant-culture
 * text or passing both to the unit system service for display.
 */
using System.Globalization;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// An information item holding an SI value of a property template, such as a depth in metres.
    /// </summary>
    public class InformationItemUnitValue : IInformationItemUnitValue
    {
        private readonly float m_value;
        private readonly string m_propertyTemplateName;

        public InformationItemUnitValue(string name, float value, string propertyTemplateName)
        {
            Name = name;
            m_value = value;
            m_propertyTemplateName = propertyTemplateName;
        }

        public string Name { get; }

        public string PostFix => null;

        public string GetValue()
        {
            // Invariant culture keeps the decimal point a dot, so 1.5 is "1.5" in every locale,
            // never "1,5".
            return m_value.ToString(CultureInfo.InvariantCulture);
        }

        public string GetDisplayString(IUnitSystemService unitSystemService)
        {
            // Conversion and unit text are left to the service, which gets the template name with
            // the value.
            return unitSystemService.ToDisplayString(m_value, m_propertyTemplateName);
        }
    }
}
