/*
 * Joining starts discovery and waits for the first advertised session or the timeout, whichever
 * comes first. A found session's id goes to AlignToSharedAnchor, which loads, localizes and binds
 * the session's first shared anchor, then pins the marker and hands the anchor's pose to the
 * colocation service. The join is true only if every step succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Systems.Colocation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    /// <summary>
    /// Looks for a colocation session advertised nearby; joining one loads the anchor shared with it,
    /// which the marker and this device align to.
    /// </summary>
    public class ColocationDiscoveryManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds the join waits for a session; discovery itself keeps running after this.
        /// </summary>
        [SerializeField] private float m_discoveryTimeout = 2f;
        [SerializeField] private ColocationPlacementVisual m_placementVisual;

        private IColocationService m_colocationService;

        [Inject]
        public void Construct(IColocationService colocationService)
        {
            m_colocationService = colocationService;
        }

        /// <summary>
        /// Whether a session was found and aligned to within the timeout; the callback gets it too.
        /// </summary>
        public async Task<bool> TryJoinColocationSession(Action<bool> onResult = null)
        {
            var discovered = new TaskCompletionSource<Guid>();
            // TrySetResult keeps only the first session; later discoveries are ignored instead of
            // throwing.
            void OnDiscovered(OVRColocationSession.Data session) => discovered.TrySetResult(session.AdvertisementUuid);

            OVRColocationSession.ColocationSessionDiscovered += OnDiscovered;
            await OVRColocationSession.StartDiscoveryAsync();
            // The && means Result is read only when discovery won the race, so a timeout never
            // blocks here.
            var found = await Task.WhenAny(discovered.Task, TaskUtils.WaitTime(m_discoveryTimeout)) == discovered.Task
                && await AlignToSharedAnchor(discovered.Task.Result);
            // The handler goes only after alignment, so sessions found meanwhile are still taken
            // and ignored.
            OVRColocationSession.ColocationSessionDiscovered -= OnDiscovered;

            onResult?.Invoke(found);
            return found;
        }

        public Task TryLeaveColocationSession()
        {
            return OVRColocationSession.StopDiscoveryAsync();
        }

        private async Task<bool> AlignToSharedAnchor(Guid sessionUuid)
        {
            var unboundAnchors = new List<OVRSpatialAnchor.UnboundAnchor>();
            var result = await OVRSpatialAnchor.LoadUnboundSharedAnchorsAsync(sessionUuid, unboundAnchors);
            // Only the first loaded anchor is tried; a failed load, an empty list or a failed
            // localization ends the join as not found.
            if (!result.Success || unboundAnchors.Count == 0 || !await unboundAnchors[0].LocalizeAsync())
            {
                return false;
            }

            var anchor = new GameObject("ColocationAnchor").AddComponent<OVRSpatialAnchor>();
            unboundAnchors[0].BindTo(anchor);
            // The marker stops following the pointer so it stays where the shared anchor aligns
            // it.
            m_placementVisual.FollowPointer = false;
            m_colocationService.UpdateAlignment(new AlignmentInfo(anchor.transform.position, anchor.transform.rotation));
            return true;
        }
    }
}
