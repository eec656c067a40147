using UnityEngine;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// Something that acts on a click held on an object, such as the probe, which pins there.
    /// </summary>
    public interface IClickAndHoldUser
    {
        bool IsGameObjectSuitable(GameObject gameObject);
    }
}
