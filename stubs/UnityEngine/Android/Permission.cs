// Stand-in for UnityEngine.Android.Permission and PermissionCallbacks (Unity engine): Android's runtime
// permissions. This is a desktop player, so every permission counts as granted and a request answers at once.
using System;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Microphone = "android.permission.RECORD_AUDIO";
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";

        public static bool HasUserAuthorizedPermission(string permission) => true;

        /// <summary>Answers PermissionGranted before returning, since every permission is granted here.</summary>
        public static void RequestUserPermission(string permission, PermissionCallbacks callbacks = null)
        {
            callbacks?.Granted(permission);
        }
    }

    /// <summary>The answers to a permission request; each event gets the permission's name.</summary>
    public class PermissionCallbacks
    {
        public event Action<string> PermissionGranted;
        public event Action<string> PermissionDenied;
        public event Action<string> PermissionDeniedAndDontAskAgain;

        internal void Granted(string permission) => PermissionGranted?.Invoke(permission);
    }
}
