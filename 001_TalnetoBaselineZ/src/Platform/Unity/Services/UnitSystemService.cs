/*
 * Converts float values between the base unit of a property template's quantity and the unit a
 * unit system assigns to that quantity, and formats them with per-unit significances. Templates
 * come from JewelPropertyTemplateMapper by name. When no template or quantity is found, values
 * pass through unchanged or are formatted with a fixed number of decimals. The current system is
 * chosen by name through UnitSystemName, which starts as Metric, and a change raises
 * UnitSystemChanged on the main thread. Methods without a unitSystem argument use the current
 * system.
 */
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.UnitSystems;
using Talneto.BaselineZ.Platform.Core.Utils;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using System;
using UnityEngine;
using UnitsNet;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class UnitSystemService : IUnitSystemService, IService
    {
        /// <summary>
        /// Changes only in TrySetUnitSystem, together with m_unitSystemName, so the two always
        /// match.
        /// </summary>
        private IUnitSystem m_unitSystem;
        private string m_unitSystemName;
        private IUnityThreadHelperService m_threadHelperService;
        public event EventHandler<UnitSystemEventArgs> UnitSystemChanged;

        private JewelPropertyTemplateMapper m_propertyTemplateMapper = new JewelPropertyTemplateMapper();
        private JewelUnitSignificances m_unitSignificances = new JewelUnitSignificances();

        public UnitSystemService(IUnityThreadHelperService threadHelperService)
        {
            m_threadHelperService = threadHelperService;

            Initialize.InitializeAll();
            // m_unitSystemName starts null, so this assignment passes the equality check, selects
            // Metric and raises UnitSystemChanged.
            UnitSystemName = "Metric";
        }


        public string UnitSystemName
        {
            get { return m_unitSystemName; }
            set
            {
                // Setting the current name again does nothing and raises no event.
                if (m_unitSystemName == value)
                {
                    return;
                }

                // An unknown name leaves system and name as they were, but the event below still
                // fires with the unchanged name; e.g. setting "Imperial" while on Metric keeps
                // Metric and reports Metric.
                TrySetUnitSystem(value);

                // Handlers are called on the Unity main thread through EnsureMainThread, whatever
                // thread set the property.
                m_threadHelperService.EnsureMainThread(InvokeUpdate);
            }
        }

        private void InvokeUpdate()
        {
            UnitSystemChanged?.Invoke(this, new UnitSystemEventArgs() { UnitSystemName = m_unitSystemName });
        }

        private void TrySetUnitSystem(string unitSystemName)
        {
            bool succeeded = true;

            // Names are matched exactly and case-sensitively; only these four are accepted.
            switch (unitSystemName)
            {
                case "Field":
                    m_unitSystem = JewelUnitSystems.Field;
                    break;
                case "Field/UTM":
                    m_unitSystem = JewelUnitSystems.FieldUTM;
                    break;
                case "Metric":
                    m_unitSystem = JewelUnitSystems.Metric;
                    break;
                case "SI":
                    m_unitSystem = JewelUnitSystems.SI;
                    break;
                default:
                    succeeded = false;
                    break;
            }

            if (succeeded)
            {
                m_unitSystemName = unitSystemName;
            }
        }

        public string ToDisplayString(float value, string propertyTemplateName, int maxDynamicSignificance = 1000)
        {
            var template = m_propertyTemplateMapper.FindPropertyTemplate(propertyTemplateName, null);
            if (template == null)
            {
                // Without a template the raw value is formatted with one decimal, e.g. 2.345 gives
                // 2.3.
                return value.ToString("F1");
            }

            var quantityInfo = template.Quantity;
            if (quantityInfo == null)
            {
                return value.ToString("F1");
            }

            var baseUnit = quantityInfo.BaseUnitInfo.Value;
            var defaultEitherMetricOrEnglishUnit = m_unitSystem.GetUnit(quantityInfo);

            // The input is read in the quantity's base unit and converted to the unit the current
            // system picks for that quantity.
            double displayValue = UnitsNet.Quantity.From(value, baseUnit).As(defaultEitherMetricOrEnglishUnit);
            int sig = m_unitSignificances.GetSignificance(quantityInfo, defaultEitherMetricOrEnglishUnit);
            // Clamps to 0..maxDynamicSignificance; a significance of 3 with a maximum of 1 gives
            // F1, and -2 gives F0.
            sig = Math.Min(Math.Max(0, sig), maxDynamicSignificance);
            // Converting to the same unit keeps the value; the quantity only carries the unit into
            // UnitsNet formatting with the current culture.
            return UnitsNet.Quantity.From(displayValue, defaultEitherMetricOrEnglishUnit).ToUnit(defaultEitherMetricOrEnglishUnit).
                                               ToString($"F{sig}", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Like ToDisplayString, but the unit system is passed in and significance is used as
        /// given, without clamping, also for the fallback text.
        /// </summary>
        public string ToDisplayStringCustom(IUnitSystem unitSystem, float value, string propertyTemplateName, int significance)
        {
            var template = m_propertyTemplateMapper.FindPropertyTemplate(propertyTemplateName, null);
            if (template == null)
            {
                return value.ToString($"F{significance}");
            }

            var quantityInfo = template.Quantity;
            if (quantityInfo == null)
            {
                return value.ToString($"F{significance}");
            }

            var baseUnit = quantityInfo.BaseUnitInfo.Value;
            var defaultEitherMetricOrEnglishUnit = unitSystem.GetUnit(quantityInfo);

            double displayValue = UnitsNet.Quantity.From(value, baseUnit).As(defaultEitherMetricOrEnglishUnit);

            return UnitsNet.Quantity.From(displayValue, defaultEitherMetricOrEnglishUnit).ToUnit(defaultEitherMetricOrEnglishUnit).
                                               ToString($"F{significance}", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Numeric form of ToDisplayString without formatting; a missing template or quantity
        /// returns the input unchanged.
        /// </summary>
        public double ToDisplayValue(float value, string propertyTemplateName)
        {
            var template = m_propertyTemplateMapper.FindPropertyTemplate(propertyTemplateName, null);
            if (template == null)
            {
                return value;
            }

            var quantityInfo = template.Quantity;
            if (quantityInfo == null)
            {
                return value;
            }

            var baseUnit = quantityInfo.BaseUnitInfo.Value;
            var defaultEitherMetricOrEnglishUnit = m_unitSystem.GetUnit(quantityInfo);

            return UnitsNet.Quantity.From(value, baseUnit).As(defaultEitherMetricOrEnglishUnit);
        }

        public double ToDisplayValueCustom(IUnitSystem unitSystem, float value, string propertyTemplateName)
        {
            var template = m_propertyTemplateMapper.FindPropertyTemplate(propertyTemplateName, null);
            if (template == null)
            {
                return value;
            }

            var quantityInfo = template.Quantity;
            if (quantityInfo == null)
            {
                return value;
            }

            var baseUnit = quantityInfo.BaseUnitInfo.Value;
            var defaultEitherMetricOrEnglishUnit = unitSystem.GetUnit(quantityInfo);

            return UnitsNet.Quantity.From(value, baseUnit).As(defaultEitherMetricOrEnglishUnit);
        }

        /// <summary>
        /// Works in the opposite direction from ToDisplayString: the input is read in the current
        /// system's unit and converted to the base unit.
        /// </summary>
        public string ToSIString(float value, string propertyTemplateName)
        {
            var template = m_propertyTemplateMapper.FindPropertyTemplate(propertyTemplateName, null);
            if (template == null)
            {
                return value.ToString("F1");
            }

            var quantityInfo = template.Quantity;
            if (quantityInfo == null)
            {
                return value.ToString("F1");
            }

            var unit = m_unitSystem.GetUnit(quantityInfo);
            var siBase = quantityInfo.BaseUnitInfo.Value;
            var siBaseValue = UnitsNet.Quantity.From(value, unit).As(siBase);
            // Significance is looked up for the base unit and clamped only from below, at 0.
            int sig = m_unitSignificances.GetSignificance(quantityInfo, siBase);
            sig = Math.Max(0, sig);
            return UnitsNet.Quantity.From(siBaseValue, siBase).ToUnit(siBase).
                                               ToString($"F{sig}", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A null unitSystem means the current one. The input is read in that system's unit and
        /// returned in the base unit, so with the same system ToSIValue undoes ToDisplayValue up to
        /// float rounding; e.g. if a system shows a length in feet with the metre as base, 3.28084
        /// gives about 1.
        /// </summary>
        public double ToSIValue(float value, string propertyTemplateName, IUnitSystem unitSystem = null)
        {
            if (unitSystem == null)
            {
                unitSystem = m_unitSystem;
            }

            var template = m_propertyTemplateMapper.FindPropertyTemplate(propertyTemplateName, null);
            if (template == null)
            {
                return value;
            }

            var quantityInfo = template.Quantity;
            if (quantityInfo == null)
            {
                return value;
            }

            var unit = unitSystem.GetUnit(quantityInfo);
            var siBase = quantityInfo.BaseUnitInfo.Value;
            return UnitsNet.Quantity.From(value, unit).As(siBase);
        }

        /// <summary>
        /// Goes back to Metric; when Metric is already set, nothing happens and no event fires.
        /// </summary>
        public void Reset()
        {
            UnitSystemName = "Metric";
        }
    }
}
