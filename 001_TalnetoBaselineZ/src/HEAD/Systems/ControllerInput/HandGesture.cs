using UnityEngine.XR.Hands;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// A hand gesture, named after its gesture asset, that one hand has started or ended.
    /// </summary>
    public class HandGesture
    {
        public HandGesture(string name, Handedness handedness, bool isActive)
        {
            Name = name;
            Handedness = handedness;
            IsActive = isActive;
        }

        public string Name { get; }

        public Handedness Handedness { get; }

        public bool IsActive { get; }
    }
}
