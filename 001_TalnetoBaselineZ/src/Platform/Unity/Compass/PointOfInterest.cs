using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Compass
{
    /// <summary>
    /// A place the compass points the user to.
    /// </summary>
    public class PointOfInterest
    {
        public PointOfInterest(string name, Transform target, Color pointerColor)
        {
            Name = name;
            Target = target;
            PointerColor = pointerColor;
        }

        public string Name { get; }

        public Transform Target { get; }

        public Color PointerColor { get; }
    }
}
