// Stand-in for the Igloo Unity toolkit (Igloo Vision): the player of a projection room, its camera
// manager and the bridge to the room's engine. There is no projection room here: they hold what the
// code sets, and a teleport moves the player.
using UnityEngine;

namespace Igloo.Common
{
    /// <summary>The projection room's player: moved by its inputs unless frozen.</summary>
    public class PlayerManager : MonoBehaviour
    {
        public enum ROTATION_INPUT { NONE, MIXED }

        public Crosshair crosshair;

        public bool PlayerFrozen { get; set; }

        public ROTATION_INPUT rotationInput { get; set; }

        /// <summary>Seconds the player takes to follow its input.</summary>
        public float SmoothTime { get; set; }

        public void Teleport(Vector3 position) => transform.position = position;
    }

    /// <summary>The player's crosshair: its object is inactive while hidden.</summary>
    public class Crosshair : MonoBehaviour
    {
        public void ForceHide(bool hide) => gameObject.SetActive(!hide);
    }

    /// <summary>The cameras that draw the room's walls, in mono or stereo.</summary>
    public class IglooCameraManager : MonoBehaviour
    {
        public bool Stereo { get; private set; }

        /// <summary>Metres between the eyes of the stereo view.</summary>
        public float IPD { get; private set; }

        public void SetStereoState(bool state) => Stereo = state;

        public void SetIPD(float value) => IPD = value;
    }
}

namespace ICE
{
    /// <summary>The link to the projection room's engine.</summary>
    public class ICEBridge
    {
        public static ICEBridge Instance { get; } = new ICEBridge();
    }
}
