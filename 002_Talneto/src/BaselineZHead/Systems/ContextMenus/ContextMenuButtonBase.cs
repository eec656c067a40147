using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Systems.ContextMenus;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A button of a context menu: it hears when its menu gets a target and when it is clicked; the
    /// subclass decides what a click does.
    /// </summary>
    public abstract class ContextMenuButtonBase<T> : MonoBehaviour where T : ContextMenuBase
    {
        #region Serialized Fields

        [SerializeField] protected T m_contextMenu;

        [SerializeField] private ContextMenuButtonUI m_button;

        #endregion

        #region Unity Methods

        protected virtual void Awake()
        {
            m_contextMenu.OnTargetSet += OnTargetSet;
            m_button.OnClick += OnClicked;
        }

        protected virtual void OnDestroy()
        {
            m_contextMenu.OnTargetSet -= OnTargetSet;
            m_button.OnClick -= OnClicked;
        }

        #endregion

        #region Methods

        protected abstract void OnClicked();

        protected abstract void OnTargetSet(Selectable selectable);

        #endregion
    }
}
