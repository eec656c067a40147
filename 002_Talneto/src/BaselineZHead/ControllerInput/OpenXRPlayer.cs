using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable;
using UnityEngine;

namespace Talneto.BaselineZHead.ControllerInput
{
    /// <summary>
    /// The desktop player for the keyboard and mouse. A mouse button held on an object grabs it
    /// until let go: the left button drags it along the pointer while the wheel pushes it away or
    /// pulls it in (with Shift the wheel scales it), the right button turns it and the middle button
    /// pans it.
    /// </summary>
    public class OpenXRPlayer : MonoBehaviour
    {
        private PCGrabInteractableCustom m_grabbed;
        private Vector3 m_lastMousePosition;

        private void Update()
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var pointerDelta = (Vector2)(Input.mousePosition - m_lastMousePosition);
            m_lastMousePosition = Input.mousePosition;

            if (!TryGetMode(out var mode))
            {
                if (m_grabbed != null)
                {
                    m_grabbed.ExitSelection();
                    m_grabbed = null;
                }
                return;
            }

            if (m_grabbed == null)
            {
                if (Physics.Raycast(ray, out var hit) && (m_grabbed = hit.collider.GetComponentInParent<PCGrabInteractableCustom>()) != null)
                {
                    m_grabbed.EnterSelection(hit.distance, m_grabbed.transform.position - hit.point, hit.point);
                }
                return;
            }

            m_grabbed.ProcessInteractable(mode == ManipulationMode.Move, mode == ManipulationMode.Pan, mode == ManipulationMode.Rotate,
                mode == ManipulationMode.Scale, ray.origin, ray.direction, pointerDelta, Input.mouseScrollDelta.y);
        }

        private static bool TryGetMode(out ManipulationMode mode)
        {
            mode = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ? ManipulationMode.Scale : ManipulationMode.Move;
            if (Input.GetKey(KeyCode.Mouse1))
            {
                mode = ManipulationMode.Rotate;
            }
            else if (Input.GetKey(KeyCode.Mouse2))
            {
                mode = ManipulationMode.Pan;
            }

            return Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse1) || Input.GetKey(KeyCode.Mouse2);
        }
    }
}
