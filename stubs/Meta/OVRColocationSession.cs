// Stand-in for Meta's colocation sessions (Meta XR Core SDK): a device advertises a session, which the
// discovering devices find. Only the sessions advertised in this process are found.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public static class OVRColocationSession
{
    private static readonly List<Data> s_advertised = new List<Data>();
    private static bool s_discovering;

    public struct Data
    {
        public Guid AdvertisementUuid;
        public byte[] Metadata;
    }

    /// <summary>Raised, while discovering, for each session advertised.</summary>
    public static event Action<Data> ColocationSessionDiscovered;

    /// <summary>Advertises a session; the value is its id, which its anchors are shared with.</summary>
    public static Task<OVRResult<Guid>> StartAdvertisementAsync(byte[] colocationSessionData)
    {
        var data = new Data { AdvertisementUuid = Guid.NewGuid(), Metadata = colocationSessionData };
        s_advertised.Add(data);
        if (s_discovering) ColocationSessionDiscovered?.Invoke(data);
        return Task.FromResult(new OVRResult<Guid>(true, data.AdvertisementUuid));
    }

    /// <summary>Ends the sessions this device advertised.</summary>
    public static Task<OVRResult<bool>> StopAdvertisementAsync() => Discovering(s_discovering, s_advertised.Clear);

    /// <summary>The sessions advertised now are found at once, later ones as they start.</summary>
    public static Task<OVRResult<bool>> StartDiscoveryAsync() => Discovering(true, () => s_advertised.ForEach(d => ColocationSessionDiscovered?.Invoke(d)));

    public static Task<OVRResult<bool>> StopDiscoveryAsync() => Discovering(false, null);

    private static Task<OVRResult<bool>> Discovering(bool discovering, Action then)
    {
        s_discovering = discovering;
        then?.Invoke();
        return Task.FromResult(new OVRResult<bool>(true, true));
    }
}
