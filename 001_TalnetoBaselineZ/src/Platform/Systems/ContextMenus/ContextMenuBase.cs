using Talneto.BaselineZ.Platform.Unity.Selection;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Systems.ContextMenus
{
    /// <summary>
    /// A menu opened on a selected object; it is made from a prefab through its factory.
    /// </summary>
    public class ContextMenuBase : MonoBehaviour
    {
        /// <summary>
        /// The object the menu is open for.
        /// </summary>
        public Selectable TargetSelectable { get; private set; }

        public bool IsOpen { get; private set; }

        public void Initialize(Selectable selectable)
        {
            IsOpen = true;
            SetTarget(selectable);
        }

        protected virtual void SetTarget(Selectable selectable)
        {
            TargetSelectable = selectable;
        }

        public virtual void CloseMenu()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Makes a menu from a prefab, with its dependencies injected.
        /// </summary>
        public class Factory : PlaceholderFactory<Object, ContextMenuBase>
        {
        }
    }
}
