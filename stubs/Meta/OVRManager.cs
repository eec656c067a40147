// Stand-in for Meta's OVRManager (Meta XR Core SDK): the headset's mount events and start. This
// machine has no headset, so they are never raised and it never starts.
using System;

public class OVRManager
{
    public static event Action HMDMounted;
    public static event Action HMDUnmounted;

    /// <summary>Whether the Meta runtime has started; never here.</summary>
    public static bool OVRManagerinitialized => false;
}
