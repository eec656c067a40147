using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// The visibility each kind of item starts with.
    /// </summary>
    public class DefaultVisibilitySettings : ScriptableObject
    {
        public Visibility Area = Visibility.Visible;

        public Visibility Boundary = Visibility.Visible;

        public Visibility AntiCollisionPlane = Visibility.Visible;
    }
}
