/*
 * Handles Android runtime permissions on Oculus before the microphone is used. The microphone
 * request is resolved first, then read access to external storage is requested. The caller learns
 * only whether the microphone was granted.
 */
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using UnityEngine;
using UnityEngine.Android;

namespace Talneto.BaselineZ.Platform.HEAD.Microphone
{
	public class MicrophoneServiceOculus : MicrophoneService
	{
		public MicrophoneServiceOculus(IProjectService projectService, ICollaborationService collaborationService, MicrophoneSettings microphoneServiceSettings) : base(projectService, collaborationService, microphoneServiceSettings)
		{
		}

		public override void AskPermissions(System.Action<bool> callback)
		{
			// The storage request is made without callbacks, so it neither delays nor changes the
			// result passed to the caller.
			AskMicPermission(hasMicPermission =>
			{
				if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageRead))
				{
					Permission.RequestUserPermission(Permission.ExternalStorageRead);
				}

				callback?.Invoke(hasMicPermission);
			});
		}

		/// <summary>
		/// Reports true at once when the permission is already granted; otherwise a plain denial
		/// and a denial with "don't ask again" both report false.
		/// </summary>
		private void AskMicPermission(System.Action<bool> callback)
		{
			if (!Permission.HasUserAuthorizedPermission(Permission.Microphone))
			{
				PermissionCallbacks callbacks = new PermissionCallbacks();

				callbacks.PermissionDenied += _ => callback?.Invoke(false);
				callbacks.PermissionGranted += _ => callback?.Invoke(true);
				callbacks.PermissionDeniedAndDontAskAgain += _ => callback?.Invoke(false);

				Permission.RequestUserPermission(Permission.Microphone, callbacks);
			}
			else
			{
				callback?.Invoke(true);
			}
		}
	}
}
