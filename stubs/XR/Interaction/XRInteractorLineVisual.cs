// Stand-in for the XR Interaction Toolkit 2.x line visual (Unity): draws the interactor's straight ray
// into this object's LineRenderer, stopping at the first physics hit; disabling it hides the line.
namespace UnityEngine.XR.Interaction.Toolkit
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(LineRenderer))]
    public class XRInteractorLineVisual : MonoBehaviour
    {
        [SerializeField] private float m_LineWidth = 0.02f;
        [SerializeField] private float m_LineLength = 10f;
        [SerializeField] private bool m_StopLineAtFirstRaycastHit = true;
        [SerializeField] private Transform m_LineOriginTransform;

        private LineRenderer Line => GetComponent<LineRenderer>();

        protected virtual void OnEnable()
        {
            var line = Line;
            if (line != null) line.enabled = true;
        }

        protected virtual void OnDisable()
        {
            var line = Line;
            if (line != null) line.enabled = false;
        }

        /// <summary>Runs where the package draws before rendering; in the stand-in's player that follows LateUpdate.</summary>
        protected virtual void LateUpdate()
        {
            var line = Line;
            if (line == null) return;
            var origin = m_LineOriginTransform != null ? m_LineOriginTransform : transform;
            var start = origin.position;
            var end = start + origin.forward * m_LineLength;
            if (m_StopLineAtFirstRaycastHit && Physics.Raycast(new Ray(start, origin.forward), out var hit, m_LineLength)) end = hit.point;

            line.useWorldSpace = true;
            line.startWidth = m_LineWidth;
            line.endWidth = m_LineWidth;
            line.positionCount = 2;
            line.SetPosition(0, start);
            line.SetPosition(1, end);
        }
    }
}
