// Stand-in for the XR Interaction Toolkit 2.x UI input module (Unity, UnityEngine.XR.Interaction.Toolkit.UI):
// each frame asks its registered UI interactors for their ray and select state, raycasts it through the
// event system and sends the pointer enter, exit, down, up and click events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.XR.Interaction.Toolkit.UI
{
    /// <summary>What a UI interactor tells the module each frame, and what the module found for it.</summary>
    public struct TrackedDeviceModel
    {
        public TrackedDeviceModel(int pointerId)
        {
            this.pointerId = pointerId;
            select = false;
            position = Vector3.zero;
            orientation = Quaternion.identity;
            raycastPoints = new List<Vector3>();
            raycastLayerMask = -1;
            currentRaycast = default;
            currentRaycastEndpointIndex = 0;
        }

        public int pointerId { get; }
        public bool select { get; set; }
        public Vector3 position { get; set; }
        public Quaternion orientation { get; set; }

        /// <summary>The ray as a polyline, from the device outwards.</summary>
        public List<Vector3> raycastPoints { get; set; }

        public LayerMask raycastLayerMask { get; set; }
        public RaycastResult currentRaycast { get; internal set; }
        public int currentRaycastEndpointIndex { get; internal set; }
    }

    /// <summary>Something that points at UI like a tracked device (a ray interactor, or one the host writes).</summary>
    public interface IUIInteractor
    {
        /// <summary>Fills in this frame's ray points and select state.</summary>
        void UpdateUIModel(ref TrackedDeviceModel model);

        bool TryGetUIModel(out TrackedDeviceModel model);
    }

    /// <summary>
    /// Drives UI from tracked devices. Every Update, while enableXRInput, each registered IUIInteractor
    /// fills in its model; the nearest hit of its ray (over all raycasters of the event system) is
    /// hovered (exit then enter as it changes); select going on sends pointer down, going off sends
    /// pointer up and, if still over the pressed object, a click. Turning enableXRInput off, or
    /// unregistering, ends the hover and any press without a click.
    /// </summary>
    public class XRUIInputModule : BaseInputModule
    {
        private sealed class DeviceState
        {
            public TrackedDeviceModel model;
            public TrackedDeviceEventData eventData;
            public GameObject hovered;
            public bool wasSelected;
        }

        [SerializeField] private bool m_EnableXRInput = true;

        private readonly Dictionary<IUIInteractor, DeviceState> m_Devices = new Dictionary<IUIInteractor, DeviceState>();
        private readonly List<RaycastResult> m_Results = new List<RaycastResult>();
        private int m_NextPointerId = 1;

        /// <summary>Whether tracked devices (XR interactors) drive the UI.</summary>
        public bool enableXRInput
        {
            get => m_EnableXRInput;
            set
            {
                if (m_EnableXRInput == value) return;
                m_EnableXRInput = value;
                if (!value) foreach (var state in m_Devices.Values) Release(state);
            }
        }

        public void RegisterInteractor(IUIInteractor interactor)
        {
            if (interactor == null || m_Devices.ContainsKey(interactor)) return;
            var eventSystem = EventSystemToUse();
            m_Devices.Add(interactor, new DeviceState
            {
                model = new TrackedDeviceModel(m_NextPointerId++),
                eventData = new TrackedDeviceEventData(eventSystem) { interactor = interactor },
            });
        }

        public void UnregisterInteractor(IUIInteractor interactor)
        {
            if (interactor == null || !m_Devices.TryGetValue(interactor, out var state)) return;
            Release(state);
            m_Devices.Remove(interactor);
        }

        protected virtual void Update()
        {
            if (!m_EnableXRInput) return;
            foreach (var pair in m_Devices.ToList())
            {
                var state = pair.Value;
                var model = state.model;
                model.select = false;
                pair.Key.UpdateUIModel(ref model);
                state.model = model;
                Process(state);
            }
        }

        private void Process(DeviceState state)
        {
            var eventSystem = EventSystemToUse();
            if (eventSystem == null) return;
            var data = state.eventData;
            data.rayPoints = state.model.raycastPoints ?? new List<Vector3>();
            data.layerMask = state.model.raycastLayerMask;
            data.rayHitIndex = 0;
            data.pointerId = state.model.pointerId;

            eventSystem.RaycastAll(data, m_Results);
            var hit = m_Results.Where(r => r.isValid).OrderBy(r => r.distance).FirstOrDefault();
            data.pointerCurrentRaycast = hit;
            state.model.currentRaycast = hit;
            state.model.currentRaycastEndpointIndex = data.rayHitIndex;
            var target = hit.gameObject;

            if (target != state.hovered)
            {
                if (state.hovered != null) ExecuteEvents.ExecuteHierarchy(state.hovered, data, ExecuteEvents.pointerExitHandler);
                if (target != null) ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
                state.hovered = target;
                data.pointerEnter = target;
            }

            bool selected = state.model.select;
            if (selected && !state.wasSelected)
            {
                data.pointerPressRaycast = hit;
                var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                              ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                data.pointerPress = pressed;
            }
            else if (!selected && state.wasSelected)
            {
                var pressed = data.pointerPress;
                if (pressed != null)
                {
                    ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
                    if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) == pressed)
                        ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
                }
                data.pointerPress = null;
            }
            state.wasSelected = selected;
        }

        private static void Release(DeviceState state)
        {
            var data = state.eventData;
            if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (state.hovered != null) ExecuteEvents.ExecuteHierarchy(state.hovered, data, ExecuteEvents.pointerExitHandler);
            data.pointerPress = null;
            data.pointerEnter = null;
            state.hovered = null;
            state.wasSelected = false;
        }

        private EventSystem EventSystemToUse()
        {
            var own = GetComponent<EventSystem>();
            return own != null ? own : EventSystem.current;
        }
    }
}
