using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Core.Objects
{
    /// <summary>
    /// An information item whose value is a quantity, shown in the current unit system.
    /// </summary>
    public interface IInformationItemUnitValue : IInformationItem
    {
        string GetDisplayString(IUnitSystemService unitSystemService);
    }
}
