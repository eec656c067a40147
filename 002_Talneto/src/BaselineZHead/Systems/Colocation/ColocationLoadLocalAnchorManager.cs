/*
 * On start, when colocation is active, decides whether this headset joins an existing shared
 * session or hosts one. It first tries to join through the discovery manager; if none is found it
 * starts advertising, and once advertising is up it loads the anchor whose ID the colocation
 * service holds and shares it through the host manager. Failed advertising, or a saved anchor that
 * cannot be loaded or shared, falls back to the service's StartHosting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZPlatform.Systems.Colocation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    public class ColocationLoadLocalAnchorManager : MonoBehaviour
    {
        [SerializeField] private ColocationDiscoveryManager m_colocationDiscoveryManager;
        [SerializeField] private ColocationHostManager m_colocationHostManager;

        private IColocationService m_colocationService;

        [Inject]
        public void Construct(IColocationService colocationService)
        {
            m_colocationService = colocationService;
        }

        private async void Start()
        {
            if (m_colocationService.IsColocationActive)
            {
                var sessionFound = await m_colocationDiscoveryManager.TryJoinColocationSession();

                if (sessionFound)
                    return;

                if (!sessionFound)
                {
                    var hasSavedID = m_colocationService.SavedSpatialAnchorID != Guid.Empty;
                    var advertisingStarted = await m_colocationHostManager.TryStartAdvertising();

                    if (advertisingStarted)
                    {
                        var savedAnchorLoaded = await TryLoadSavedColocationAnchor();

                        if (savedAnchorLoaded)
                            return;
                    }
                }

                // Reached only when advertising failed or loading or sharing the saved anchor
                // returned false; the other outcomes return earlier.
                m_colocationService.StartHosting();
            }
        }

        private async Task<bool> TryLoadSavedColocationAnchor()
        {
            try
            {
                Debug.LogWarning("Colocation: Starting load of saved anchor");

                List<OVRSpatialAnchor.UnboundAnchor> unboundAnchors = new();

                var unboundAnchorResult = await OVRSpatialAnchor.LoadUnboundAnchorsAsync(new[] { m_colocationService.SavedSpatialAnchorID }, unboundAnchors);
                // A successful load that returns no anchors is also treated as failure, which
                // leads Start to host.
                if (!unboundAnchorResult.Success || unboundAnchorResult.Value.Count == 0)
                {
                    Debug.LogError($"Colocation: Load saved colocation anchor failed: {unboundAnchorResult.Status} {unboundAnchorResult.Value.Count}");
                    return false;
                }

                var anchorsShared = await m_colocationHostManager.ShareLocalLoadedAnchor(unboundAnchorResult.Value);
                return anchorsShared;
            }
            catch (Exception e)
            {
                Debug.LogError("Colocation: Load saved colocation anchor failed: " + e.Message);
                return false;
            }
        }
    }
}
