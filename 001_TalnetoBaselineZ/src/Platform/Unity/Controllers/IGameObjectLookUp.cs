using System.Threading.Tasks;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// Finds the game object made for a view model.
    /// </summary>
    public interface IGameObjectLookUp
    {
        Task<GameObject> GetGameObjectWithViewModelAsync(IItemViewModel itemViewModel);
    }
}
