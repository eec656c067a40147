using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A toggle button of a context menu: it hears when its menu gets a target and when it is
    /// clicked; the subclass decides what a click does and sets the toggle's look.
    /// </summary>
    public abstract class ContextMenuToggleBase<T> : MonoBehaviour where T : ContextMenuBase
    {
        #region Serialized Fields

        [SerializeField] protected T m_contextMenu;

        [SerializeField] private ToggleButtonHelper m_toggleButton;

        #endregion

        #region Protected Fields

        protected bool m_isToggled;

        #endregion

        #region Unity Methods

        protected virtual void Awake()
        {
            m_contextMenu.OnTargetSet += OnTargetSet;
            m_toggleButton.OnClick += OnClicked;
        }

        protected virtual void OnDestroy()
        {
            m_contextMenu.OnTargetSet -= OnTargetSet;
            m_toggleButton.OnClick -= OnClicked;
        }

        #endregion

        #region Methods

        protected abstract void OnClicked();

        protected abstract void OnTargetSet(Selectable selectable);

        protected void SetToggle(bool isToggled)
        {
            m_isToggled = isToggled;
            m_toggleButton.SetToggle(isToggled);
        }

        #endregion
    }
}
