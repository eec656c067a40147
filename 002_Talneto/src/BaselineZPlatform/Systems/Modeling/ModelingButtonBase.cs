/*
 * Shared setup for modeling menu buttons. SetButton applies the icon and orientation, then hands
 * the menu, info and action to the subclass's FinalizeButton for its own wiring.
 */
using Talneto.BaselineZHead.Systems.Modeling;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZPlatform.Systems.Modeling
{
    public abstract class ModelingButtonBase : MonoBehaviour
    {
        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Transform m_transformToRotate;

        //---------------------------------------

        public void SetButton(ModelingContextMenu modelingMenu, ModelingInfo modelingInfo, ModelingAction modelingAction)
        {
            m_image.sprite = modelingInfo.Icon;
            // Counter-rotates the inner transform by this object's local z angle, so a button set
            // at 30 degrees gets -30 there, cancelling the button's own tilt.
            m_transformToRotate.localEulerAngles = new Vector3(0,0,-transform.localEulerAngles.z);
            FinalizeButton(modelingMenu, modelingInfo, modelingAction);
        }

        //---------------------------------------

        protected abstract void FinalizeButton(ModelingContextMenu modelingMenu, ModelingInfo modelingInfo,
            ModelingAction modelingAction);
    }
}
