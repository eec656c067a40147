using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Platform.Systems.TimeAnimations
{
    /// <summary>
    /// Finds time steps by series: the properties of an item that share a series id.
    /// </summary>
    public class PropertyTimeSeriesResolver
    {
        /// <summary>
        /// The item's properties of the series, ordered by name, or null without a series.
        /// </summary>
        public PropertyViewModel[] GetOrderedPropertiesBySeriesId(IPropertyItemViewModel viewModel, string seriesId)
        {
            return seriesId == null ? null : viewModel.Properties.Where(property => property.Property.Series == seriesId).OrderBy(property => property.Name).ToArray();
        }
    }
}
