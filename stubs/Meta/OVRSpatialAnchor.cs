// Stand-in for Meta's spatial anchors (Meta XR Core SDK): an anchor is a pose the headset keeps, saved
// on the device by its id (in a file under Application.persistentDataPath, kept after the process
// ends) or shared with a group (kept while this process runs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>The answer of an operation: whether it succeeded, and its value.</summary>
public readonly struct OVRResult<TValue>
{
    public OVRResult(bool success, TValue value)
    {
        Success = success;
        Value = value;
    }

    public bool Success { get; }

    public TValue Value { get; }

    public string Status => Success ? "Success" : "Failure";
}

/// <summary>An anchor in the room: its object's pose is the anchor's.</summary>
public class OVRSpatialAnchor : MonoBehaviour
{
    private static readonly Dictionary<Guid, List<UnboundAnchor>> s_shared = new Dictionary<Guid, List<UnboundAnchor>>();

    public Guid Uuid { get; private set; } = Guid.NewGuid();

    private static string SavedPath => Path.Combine(Application.persistentDataPath, "SpatialAnchors.json");

    /// <summary>The anchors saved on this device: each id's position and rotation.</summary>
    private static Dictionary<Guid, float[]> Saved()
        => File.Exists(SavedPath) ? JsonConvert.DeserializeObject<Dictionary<Guid, float[]>>(File.ReadAllText(SavedPath)) : new Dictionary<Guid, float[]>();

    /// <summary>Keeps the anchor on this device, where LoadUnboundAnchorsAsync finds it by its id.</summary>
    public Task<OVRResult<Guid>> SaveAnchorAsync()
    {
        var saved = Saved();
        var (p, r) = (transform.position, transform.rotation);
        saved[Uuid] = new[] { p.x, p.y, p.z, r.x, r.y, r.z, r.w };
        File.WriteAllText(SavedPath, JsonConvert.SerializeObject(saved));
        return Task.FromResult(new OVRResult<Guid>(true, Uuid));
    }

    /// <summary>The anchors of these ids saved on this device.</summary>
    public static Task<OVRResult<List<UnboundAnchor>>> LoadUnboundAnchorsAsync(IEnumerable<Guid> uuids, List<UnboundAnchor> unboundAnchors)
    {
        var saved = Saved();
        unboundAnchors.AddRange(uuids.Where(saved.ContainsKey).Select(id => new UnboundAnchor(id, new Vector3(saved[id][0], saved[id][1], saved[id][2]),
            new Quaternion(saved[id][3], saved[id][4], saved[id][5], saved[id][6]))));
        return Task.FromResult(new OVRResult<List<UnboundAnchor>>(true, unboundAnchors));
    }

    public static Task<OVRResult<List<UnboundAnchor>>> LoadUnboundSharedAnchorsAsync(Guid groupUuid, List<UnboundAnchor> unboundAnchors)
    {
        bool found = s_shared.TryGetValue(groupUuid, out var shared);
        if (found) unboundAnchors.AddRange(shared);
        return Task.FromResult(new OVRResult<List<UnboundAnchor>>(found, unboundAnchors));
    }

    /// <summary>Shares the anchors with a group, whose devices can then load them.</summary>
    public static Task<OVRResult<Guid>> ShareAsync(IEnumerable<OVRSpatialAnchor> anchors, Guid groupUuid)
    {
        if (!s_shared.ContainsKey(groupUuid)) s_shared[groupUuid] = new List<UnboundAnchor>();
        s_shared[groupUuid].AddRange(anchors.Select(a => new UnboundAnchor(a.Uuid, a.transform.position, a.transform.rotation)));
        return Task.FromResult(new OVRResult<Guid>(true, groupUuid));
    }

    /// <summary>A loaded anchor not yet on an object; once localized it is bound to one.</summary>
    public readonly struct UnboundAnchor
    {
        private readonly Vector3 m_position;
        private readonly Quaternion m_rotation;

        internal UnboundAnchor(Guid uuid, Vector3 position, Quaternion rotation)
        {
            Uuid = uuid;
            m_position = position;
            m_rotation = rotation;
        }

        public Guid Uuid { get; }

        /// <summary>Finds the anchor in the room; the headset here always does.</summary>
        public Task<bool> LocalizeAsync() => Task.FromResult(true);

        /// <summary>The object takes the anchor's id and pose.</summary>
        public void BindTo(OVRSpatialAnchor spatialAnchor)
        {
            spatialAnchor.Uuid = Uuid;
            spatialAnchor.transform.SetPositionAndRotation(m_position, m_rotation);
        }
    }
}
