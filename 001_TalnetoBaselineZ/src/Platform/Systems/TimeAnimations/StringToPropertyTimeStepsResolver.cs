using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Platform.Systems.TimeAnimations
{
    /// <summary>
    /// Finds time steps by property name: the steps of one property are named after it with their
    /// number in brackets, such as "Pressure[1]" and "Pressure[2]"; "[U]" marks no step.
    /// </summary>
    public class StringToPropertyTimeStepsResolver
    {
        /// <summary>
        /// The names of the item's properties; grouped, the steps of a property give one name: the
        /// property's with the count of its steps, such as "Pressure[2]".
        /// </summary>
        public List<string> GetPropertyNames(IPropertyItemViewModel viewModel, bool groupTimeSteps)
        {
            var names = viewModel.Properties.Select(property => property.Name).ToList();
            if (!groupTimeSteps)
            {
                return names;
            }

            return names.Select(name => IsStep(name) ? $"{BaseName(name)}[{names.Count(other => IsStep(other) && BaseName(other) == BaseName(name))}]" : name)
                .Distinct().ToList();
        }

        /// <summary>
        /// The steps of the property's time series in their order, or null for a property that is no
        /// step.
        /// </summary>
        public PropertyViewModel[] GetOrderedStepsByString(IPropertyItemViewModel viewModel, PropertyViewModel property)
        {
            if (property == null || !IsStep(property.Name))
            {
                return null;
            }

            return viewModel.Properties.Where(step => IsStep(step.Name) && BaseName(step.Name) == BaseName(property.Name))
                .OrderBy(step => int.TryParse(step.Name.Split('[')[1].TrimEnd(']'), out var number) ? number : 0).ToArray();
        }

        private static bool IsStep(string name)
        {
            return name.Replace("[U]", string.Empty).Contains('[');
        }

        private static string BaseName(string name)
        {
            return name.Split('[')[0];
        }
    }
}
