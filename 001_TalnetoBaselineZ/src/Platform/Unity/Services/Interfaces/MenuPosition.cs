using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The local position the user has moved a menu to.
    /// </summary>
    public class MenuPosition
    {
        public MenuPosition(string id, Vector3 localPosition)
        {
            ID = id;
            LocalPosition = localPosition;
        }

        public string ID { get; }

        public Vector3 LocalPosition { get; set; }
    }
}
