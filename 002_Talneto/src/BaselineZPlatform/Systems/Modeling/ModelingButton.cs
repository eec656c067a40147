/*
 * Plain click button for a modeling action. It shows the action's tooltip and runs the action on
 * each click, with no on/off state of its own.
 */
using Talneto.BaselineZHead.Systems.BuildingArea;
using Talneto.BaselineZHead.Systems.Modeling;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Talneto.BaselineZPlatform.Systems.Modeling
{
    public class ModelingButton : ModelingButtonBase
    {
        [SerializeField]
        protected Button m_button;

        [SerializeField]
        protected Talneto.BaselineZ.Systems.Tooltip.Tooltip m_tooltip;

        //---------------------------------------

        private void OnDestroy()
        {
            // Removes every click listener, including the one added in FinalizeButton, when the
            // button is destroyed.
            m_button.onClick.RemoveAllListeners();
        }

        //---------------------------------------

        protected override void FinalizeButton(ModelingContextMenu modelingMenu, ModelingInfo modelingInfo,
            ModelingAction buttonAction)
        {
            m_tooltip.Text = modelingInfo.Tooltip;
            // The menu argument is not used here; the listener only forwards the click to the
            // action.
            m_button.onClick.AddListener(() =>
            {
                buttonAction.OnClick();
            });
        }
    }
}
