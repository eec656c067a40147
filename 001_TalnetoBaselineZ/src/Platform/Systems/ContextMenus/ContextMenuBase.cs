using System;
using Talneto.BaselineZ.Platform.Unity.Selection;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Systems.ContextMenus
{
    /// <summary>
    /// A menu opened on a selected object; it is made from a prefab through its factory. Its title
    /// names the selection, and its close button closes it.
    /// </summary>
    public class ContextMenuBase : MonoBehaviour
    {
        [SerializeField] protected TMP_Text m_selectionNameText;
        [SerializeField] private UnityEngine.UI.Button m_closeButton;

        /// <summary>
        /// Raised once the menu has its target, for the menu's controls.
        /// </summary>
        public event Action<Selectable> OnTargetSet;

        /// <summary>
        /// The object the menu is open for.
        /// </summary>
        public Selectable TargetSelectable { get; private set; }

        public bool IsOpen { get; private set; }

        private void Awake()
        {
            m_closeButton.onClick.AddListener(CloseMenu);
        }

        public void Initialize(Selectable selectable)
        {
            IsOpen = true;
            SetTarget(selectable);
            SetSelectionName();
            OnTargetSet?.Invoke(selectable);
        }

        protected virtual void SetTarget(Selectable selectable)
        {
            TargetSelectable = selectable;
        }

        protected virtual void SetSelectionName()
        {
            m_selectionNameText.text = TargetSelectable.name;
        }

        public virtual void CloseMenu()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Makes a menu from a prefab, with its dependencies injected.
        /// </summary>
        public class Factory : PlaceholderFactory<UnityEngine.Object, ContextMenuBase>
        {
        }
    }
}
