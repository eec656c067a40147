using System.Threading.Tasks;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Makes the dogleg severity log of the selected well.
    /// </summary>
    public interface IWellDLSController
    {
        Task Calculate();
    }
}
