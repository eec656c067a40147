using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Shows values in the chosen unit system and converts them back to SI.
    /// </summary>
    public interface IUnitSystemService
    {
        event EventHandler<UnitSystemEventArgs> UnitSystemChanged;

        string UnitSystemName { get; set; }

        string ToDisplayString(float value, string propertyTemplateName, int maxDynamicSignificance = 1000);

        double ToSIValue(float value, string propertyTemplateName, Talneto.BaselineZ.Platform.Core.UnitSystems.IUnitSystem unitSystem = null);
    }
}
