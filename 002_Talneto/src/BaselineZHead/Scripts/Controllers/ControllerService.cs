/*
 * Answers whether an XR controller, picked by its input device characteristics, is visible.
 * IsVisible returns true for any characteristics passed, so the result never depends on which hand
 * is asked about.
 */
using UnityEngine;
using UnityEngine.XR;

namespace Talneto.BaselineZHead.Scripts.Controllers
{
    public class ControllerService
    {
        private delegate void VisibilityChangeHandler();

        // -- Controller GameObjects --
        GameObject LeftController;
        GameObject RightController;

        // -- Components --
        HideInactiveControllers LeftInactiveCheck;
        HideInactiveControllers RightInactiveCheck;

        // -- Events --
        System.Action<bool> OnLeftChange;
        System.Action<bool> OnRightChange;

        public bool IsVisible(InputDeviceCharacteristics inputCharacteristic)
        {
            return true;
        }
    }
}
