/*
 * Toggle button for a modeling action whose on/off state follows the action. Toggle actions report
 * changes through ActionToggled, which sets the toggle. A click runs the action and leaves
 * modeling mode if the toggle ends up off. Destroying a toggle that is still on also cancels
 * modeling mode and unhooks the event.
 */
using Talneto.BaselineZHead.Systems.Modeling;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.Modeling
{
    public class ModelingToggle : ModelingButtonBase
    {
        [SerializeField]
        protected ToggleButtonHelper m_toggleButtonHelper;

        private ModelingAction m_buttonAction;
        private ModelingContextMenu m_modelingMenu;

        protected void OnDestroy()
        {
            if (m_buttonAction is ModelingToggleAction modelingToggleAction)
            {
                if (m_toggleButtonHelper.IsToggledOn)
                {
                    m_modelingMenu.CancelModelingMode();
                }
                modelingToggleAction.ActionToggled -= OnActionToggled;
            }
        }

        protected override void FinalizeButton(ModelingContextMenu modelingMenu, ModelingInfo modelingInfo,
            ModelingAction buttonAction)
        {
            m_modelingMenu = modelingMenu;
            m_buttonAction = buttonAction;
            if (m_buttonAction is ModelingToggleAction modelingToggleAction)
            {
                modelingToggleAction.ActionToggled += OnActionToggled;
            }

            m_toggleButtonHelper.SetTooltipText(modelingInfo.Tooltip, modelingInfo.Tooltip);
            m_toggleButtonHelper.OnClick += () => 
            {
                m_buttonAction.OnClick();
                // The state is read after the action has run, so it reflects any change the action
                // reported through ActionToggled during the call. Turning off also clears the
                // shared static retention requirement.
                if (!m_toggleButtonHelper.IsToggledOn)
                {
                    m_modelingMenu.CancelModelingMode();
                    ModelingToggleActionWithRetention.RetentionRequirement = string.Empty;
                }
            };

            // Retention actions check their retention once, when the button is set up.
            if (buttonAction is ModelingToggleActionWithRetention modelingToggleActionWithRetention)
            {
                modelingToggleActionWithRetention.ValidateRetention();
            }
        }

        private void OnActionToggled(bool doToggle)
        {
            m_toggleButtonHelper.SetToggle(doToggle);
        }
    }
}
