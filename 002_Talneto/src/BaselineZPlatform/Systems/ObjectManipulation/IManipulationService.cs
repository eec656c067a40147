using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// Makes objects and user interfaces manipulable in the way the device allows.
    /// </summary>
    public interface IManipulationService
    {
        IObjectManipulator[] PrepareInteractable(GameObject gameObject);

        void PrepareUI(GameObject gameObject, bool isPCUI);
    }
}
