/*
 * Starts the application's dependency container and checks that services, menus, fading,
 * placement, networking and the microphone behave as wired for the head-mounted build. Most tests
 * call App.Start for the container and take services from it with App.Get, while some build a
 * service or component directly to pin down one rule. Components that need private fields or
 * injection are created on inactive GameObjects and activated only once they are set up, because
 * Unity does not run their Awake or OnEnable until then.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Photon.Pun;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.HEAD.Microphone;
using Talneto.BaselineZ.Platform.HEAD.Services;
using Talneto.BaselineZ.Platform.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZHead.Systems.BlackFade;
using Talneto.BaselineZHead.Systems.ContextMenus;
using Talneto.BaselineZHead.Systems.UIAura.Scripts.Services;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class StartTests
    {
        [Fact]
        public void HEADApp_StartsWithTheBuildNumbers_AndTheInstallersServices()
        {
            var container = App.Start();

            // The two build numbers are compared as one tuple, so a failure shows both.
            Assert.Equal(("207", "200207"), (ApplicationConstants.IosBuildNumber, ApplicationConstants.AndroidBuildNumber));
            // Each resolve checks that the container binds the HEAD implementation for that
            // interface.
            Assert.Equal(ApplicationType.HEAD, container.Resolve<ApplicationType>());
            Assert.IsType<UIAuraService>(container.Resolve<IUIAuraService>());
            Assert.IsType<MenusActiveOnHEADService>(container.Resolve<IMenusActiveService>());
            Assert.IsType<ContextMenuHeadService>(container.Resolve<IContextMenuHeadService>());
            Assert.IsType<MicrophoneServiceOculus>(container.Resolve<IMicrophoneService>());
            Assert.IsType<XRManipulationService>(container.Resolve<IManipulationService>());
            Assert.NotNull(App.Get<IProjectLoadAndCloseEventsService>());

            // Additive loading keeps the scene that is already loaded, and its services, alive
            // beside the room.
            SceneManager.LoadScene(ApplicationConstants.RoomScene, LoadSceneMode.Additive);
            Assert.NotNull(GameObject.Find("SharedViewer/SharedProject/Space3D"));
        }

        [Fact]
        public void HEADMenus_HideWhilePlacingARoom_AndForSpectators()
        {
            App.Start();
            var menus = App.Get<MenusActiveOnHEADService>();
            var progress = App.Get<IProgressMonitorService>();
            // Placing a room hides the menus, and clearing the progress type shows them again.
            progress.ProgressType = ProgressType.PlaceRoom;
            Assert.False(menus.ShouldMenuBeActive);
            progress.ProgressType = ProgressType.None;
            Assert.True(menus.ShouldMenuBeActive);

            // A spectator must not see the menus, even with no progress shown.
            App.Get<PresentationSetupService>().SelectedPresentationRole = PresentationRole.Spectator;
            progress.ProgressType = ProgressType.NONE;
            Assert.False(menus.ShouldMenuBeActive);
        }

        [Fact]
        public void BlackFade_FadesEveryRegisteredFaderOut()
        {
            var container = App.Start();
            var fadeService = App.Get<BlackFadeService>();
            var events = new List<string>();
            fadeService.OnFadeOutStart += () => events.Add("start");
            fadeService.OnFadeOutComplete += () => events.Add("complete");

            var fader = new GameObject("Fader");
            // Kept inactive while it is set up, so the fader's lifecycle methods run only once its
            // canvas group, duration and injected services are in place.
            fader.SetActive(false);
            var blackFader = fader.AddComponent<BlackFader>();
            blackFader.canvasGroup = new GameObject("Overlay").AddComponent<CanvasGroup>();
            blackFader.fadeDuration = 0.2f;
            container.Inject(blackFader);
            fader.SetActive(true);
            // ContinueWith yields a task with a result whether the fade completes or faults.
            // App.Wait therefore returns either way, and the asserts below report the outcome.
            App.Wait(fadeService.FadeOut().ContinueWith(_ => true));

            Assert.Equal(new[] { "start", "complete" }, events);
            // A finished fade-out leaves the overlay fully opaque and active.
            Assert.Equal(1f, blackFader.canvasGroup.alpha);
            Assert.True(blackFader.canvasGroup.gameObject.activeSelf);
        }

        [Fact]
        public void UIAura_TakesItsHeightFromThePlacement_InVR()
        {
            App.Start();
            var placement = App.Get<PlacementService>();
            var auraSettings = ScriptableObject.CreateInstance<UIAuraSettings>();
            auraSettings.Offset = 0.3f;
            // Built directly for VR so that its offset source can be checked. Before the room is
            // placed, the offset is the settings' 0.3.
            var aura = new UIAuraService(ScriptableObject.CreateInstance<PlacementSettings>(), placement, auraSettings, ApplicationType.VR);
            Assert.Equal(0.3f, aura.Offset);

            SceneManager.LoadScene(ApplicationConstants.RoomScene, LoadSceneMode.Additive);
            placement.Position = new Vector3(0, 1.5f, 0);
            // Once the placement is anchored at a height of 1.5, the offset follows the placement
            // height instead.
            placement.AnchorSpace3D();
            Assert.Equal(1.5f, aura.Offset);
        }

        [Fact]
        public void ManipulationService_AddsGrabbersForThePC_AndNoneForHEAD()
        {
            App.Start();
            var pc = new XRManipulationService(ApplicationType.PC).PrepareInteractable(new GameObject("Model"));
            var head = new XRManipulationService(ApplicationType.HEAD).PrepareInteractable(new GameObject("Model"));
            // The PC build adds two grab components to the model, and HEAD adds none.
            Assert.Equal(2, pc.Length);
            Assert.Empty(head);
        }

        [Fact]
        public void NetworkManager_OwnsObjectsThatAreNotShared()
        {
            // An object that is not shared over the network can be owned at once, so the request
            // succeeds.
            Assert.True(App.Wait(GenericNetworkManager.Instance.RequestOwnership(new GameObject("Local"), 5)));
        }

        [Fact]
        public void Cloud_WithoutASignIn_RefusesTheLicenceAndTheReconnect()
        {
            App.Start();
            var licence = App.Get<ILicenseRightsService>();
            Assert.True(licence.IsMissingFeatures(out var missing));
            // Without a signed-in account, every required feature is reported as missing.
            Assert.Equal(LicenseRightsService.RequiredFeatures, missing);
            Assert.False(licence.HasUserPresentationCreationRights());
            // A reconnect to a server with no session is refused as not allowed.
            Assert.Equal(SignInResult.SignInFailedNotAllowed, App.Wait(App.Get<ISignInService>().Reconnect(new BaselineZServer())));
        }

        [Fact]
        public void PhotonConnection_JoinsTheLobby_AndALostConnectFailsForEveryCaller()
        {
            App.Start();
            var photon = App.Get<IPhotonConnectionService>();
            // Both calls are made before the connection is up, and both must fail when the
            // connection drops, not only the first.
            var first = photon.EnsureConnectedToLobby();
            var second = photon.EnsureConnectedToLobby();
            PhotonNetwork.NetworkingClient.SimulateConnectionLoss(true);
            Assert.False(App.Wait(first));
            Assert.False(App.Wait(second));

            // A later call connects afresh and joins the lobby.
            Assert.True(App.Wait(photon.EnsureConnectedToLobby()));
            Assert.True(PhotonNetwork.InLobby);
        }

        [Fact]
        public void Microphone_GetsTheScenesRecorder_AndRecordsAFile()
        {
            App.Start();
            var voice = new GameObject("Voice");
            voice.SetActive(false);
            var components = voice.AddComponent<MicrophoneComponents>();
            // Sets the component's private references before activation, so they are present when
            // it starts.
            Host.Scenes.Set(components, "recorder", voice.AddComponent<Recorder>());
            Host.Scenes.Set(components, "photonVoiceNetwork", voice.AddComponent<PhotonVoiceNetwork>());
            voice.SetActive(true);
            var microphone = App.Get<IMicrophoneService>();
            // The service must hand out the recorder found in the scene.
            Assert.Same(voice.GetComponent<Recorder>(), microphone.GetRecorder);

            var recording = new MicrophoneAudioRecordingService(microphone, App.Get<IBaselineZCloudService>());
            Assert.False(App.Wait(recording.TryStartRecording()).Failed);
            Assert.True(recording.StopRecording(out var result));
            // A WAV file begins with the ASCII bytes RIFF, so this checks that the recording was
            // written as such a file.
            Assert.StartsWith("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(result.Filepath), 0, 4));
            Assert.Null(App.Wait(recording.UploadRecordingToTimeline(result)));
        }
    }
}
