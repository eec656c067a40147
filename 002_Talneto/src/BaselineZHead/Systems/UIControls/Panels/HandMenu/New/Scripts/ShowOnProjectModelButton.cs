/*
 * Base for hand-menu toggle buttons. It keeps the project-model visibility rules of
 * ShowOnProjectModelHandMenuUI and sends the toggle helper's click to the subclass's
 * OnToggleClick.
 */
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public abstract class ShowOnProjectModelButton : ShowOnProjectModelHandMenuUI
    {
        [UnityEngine.SerializeField]
        protected ToggleButtonHelper m_toggleButtonHelper;

        protected abstract void OnToggleClick();
        
        protected override void Awake()
        {
            // The base runs first, so its subscriptions and initial visibility are in place before
            // the click handler is added.
            base.Awake();
            m_toggleButtonHelper.OnClick += OnToggleClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_toggleButtonHelper.OnClick -= OnToggleClick;
        }
    }
}
