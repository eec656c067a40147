using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZPlatform.Systems.Colocation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    /// <summary>
    /// Hosts a colocation session: while colocation is on, the floor marker follows the pointer until
    /// the user places the anchor there; it is saved on the device and shared with the advertised
    /// session, whose devices align to it.
    /// </summary>
    public class ColocationHostManager : MonoBehaviour
    {
        [SerializeField] private ColocationPlacementVisual m_placementVisual;

        private IColocationService m_colocationService;
        private Guid m_sessionUuid;

        [Inject]
        public void Construct(IColocationService colocationService)
        {
            m_colocationService = colocationService;
        }

        private void Awake()
        {
            m_colocationService.ColocationActiveChanged += OnColocationActiveChanged;
        }

        private void OnDestroy()
        {
            m_colocationService.ColocationActiveChanged -= OnColocationActiveChanged;
            OVRColocationSession.StopAdvertisementAsync();
        }

        /// <summary>
        /// The host page's button.
        /// </summary>
        public async void PlaceAnchor()
        {
            m_placementVisual.FollowPointer = false;
            var anchor = new GameObject("ColocationAnchor").AddComponent<OVRSpatialAnchor>();
            anchor.transform.SetPositionAndRotation(m_placementVisual.transform.position, m_placementVisual.transform.rotation);
            if ((await anchor.SaveAnchorAsync()).Success)
            {
                m_colocationService.SaveSpatialAnchorID(anchor.Uuid);
            }

            if (await TryStartAdvertising())
            {
                await OVRSpatialAnchor.ShareAsync(new[] { anchor }, m_sessionUuid);
            }
        }

        public async Task<bool> TryStartAdvertising()
        {
            var result = await OVRColocationSession.StartAdvertisementAsync(null);
            m_sessionUuid = result.Value;
            return result.Success;
        }

        /// <summary>
        /// Places the loaded anchors in the room and shares them with the advertised session.
        /// </summary>
        public async Task<bool> ShareLocalLoadedAnchor(List<OVRSpatialAnchor.UnboundAnchor> unboundAnchors)
        {
            var anchors = new List<OVRSpatialAnchor>();
            foreach (var unboundAnchor in unboundAnchors)
            {
                if (await unboundAnchor.LocalizeAsync())
                {
                    anchors.Add(new GameObject("ColocationAnchor").AddComponent<OVRSpatialAnchor>());
                    unboundAnchor.BindTo(anchors[anchors.Count - 1]);
                }
            }

            return anchors.Count > 0 && (await OVRSpatialAnchor.ShareAsync(anchors, m_sessionUuid)).Success;
        }

        private void OnColocationActiveChanged(bool isActive)
        {
            m_placementVisual.FollowPointer = isActive;
        }
    }
}
