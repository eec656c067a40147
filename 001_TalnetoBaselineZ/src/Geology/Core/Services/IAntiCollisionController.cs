using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Places anti-collision planes between wells.
    /// </summary>
    public interface IAntiCollisionController
    {
        Task Calculate(WellBore first, WellBore second);
    }
}
