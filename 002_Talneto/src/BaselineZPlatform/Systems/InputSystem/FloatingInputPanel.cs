using UnityEngine;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.InputSystem
{
    /// <summary>
    /// A keypad that floats beside the input field that asked for it through IInputService. The
    /// subclass takes the field over when the panel opens and hands the value back when it closes.
    /// </summary>
    public abstract class FloatingInputPanel : MonoBehaviour
    {
        /// <summary>
        /// The keys, shown while the panel is open.
        /// </summary>
        [SerializeField] private GameObject m_content;

        /// <summary>
        /// Metres between the field and the panel.
        /// </summary>
        [SerializeField] private float m_distance = 0.3f;

        protected RectTransform m_targetTransform;

        /// <summary>
        /// True while the panel hands its value back and closes; a request made meanwhile (by the
        /// field's own submit listeners) is ignored.
        /// </summary>
        protected bool m_isClosing;

        private IInputService m_inputService;

        protected abstract FloatingPanelType m_panelType { get; }

        [Inject]
        private void Construct(IInputService inputService)
        {
            m_inputService = inputService;
        }

        protected virtual void Awake()
        {
            m_inputService.FloatingPanelRequested += OnFloatingPanelRequested;
            m_content.SetActive(false);
        }

        private void OnDestroy()
        {
            m_inputService.FloatingPanelRequested -= OnFloatingPanelRequested;
        }

        protected abstract void OpenPanel();

        protected virtual void ClosePanel()
        {
            m_content.SetActive(false);
            m_isClosing = false;
        }

        private void OnFloatingPanelRequested(FloatingPanelType panelType, RectTransform target, Transform anchor, InputPanelPosition position)
        {
            if (panelType != m_panelType || m_isClosing)
            {
                return;
            }

            m_targetTransform = target;
            var side = anchor != null ? anchor : target;
            transform.SetPositionAndRotation(side.position + side.rotation * Direction(position) * m_distance, side.rotation);
            m_content.SetActive(true);
            OpenPanel();
        }

        private static Vector3 Direction(InputPanelPosition position)
        {
            switch (position)
            {
                case InputPanelPosition.Left:
                    return Vector3.left;
                case InputPanelPosition.Above:
                    return Vector3.up;
                case InputPanelPosition.Below:
                    return Vector3.down;
                default:
                    return Vector3.right;
            }
        }
    }
}
