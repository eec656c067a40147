using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    /// <summary>
    /// Gives the build a SendValue PunRPC to keep, for the reason given in the comment below.
    /// </summary>
    public class SendValuePlaceholder : MonoBehaviour
    {
        [global::Photon.Pun.PunRPC]
        void SendValue(string methodName, object value)
        {
            // This is a placeholder because scripts with 
            // photonmessageInfo are ingored by our build scripts. 
            // Resulting in a nullrefrenece in the photon dll, the view.group value is 0
            // Because buildscripts view.group is not set.
        }
    }
}
