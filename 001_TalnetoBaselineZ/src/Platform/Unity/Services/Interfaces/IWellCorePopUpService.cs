using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Opens the pop-up of a well core.
    /// </summary>
    public interface IWellCorePopUpService
    {
        void CreatePopUp(Vector3 position, Talneto.BaselineZ.Geology.Core.Objects.Core core);
    }
}
