// Stand-in for Meta's OVRManager (Meta XR Core SDK): the headset's mount events. This machine has
// no headset, so they are never raised.
using System;

public class OVRManager
{
    public static event Action HMDMounted;
    public static event Action HMDUnmounted;
}
