/*
 * Runs the collaboration features end to end in the host, with a test cloud account signed in and,
 * for most tests, a scripted second client joined to the same room. Room and RemoteLock are the
 * shared setup steps: they act the way the host's commands and that second client do, so each
 * assertion checks the app's own view of the room. The checks cover room entry and exit,
 * reconnecting, avatars, synced transforms and RPCs, the laser, UI locks, the microphone and
 * colocation. Helpers find players by scene path and name, so the tests depend on the account and
 * remote names staying fixed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar;
using Photon.Pun;
using Photon.Voice.Unity;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Networking.Body;
using Talneto.BaselineZ.Platform.Unity.Photon;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class CollaborationTests
    {
        private const string Right = "HandMenu/Panel/Right/";
        private const string Pages = "ColocationMenu/Pages/";
        /// <summary>
        /// Serves both as the id of the lock command and as the room custom property key under
        /// which locks are stored, so it must match what the lock service uses.
        /// </summary>
        private const string LockId = "08a406b6-e7a9-4177-8e5f-9f5c1f5267dd";

        /// <summary>Signs in, opens North Field and lets another player join its room.</summary>
        private static RemoteClient Room(params string[] commands)
        {
            App.SignIn();
            // The caller's commands run before the project opens, which lets a test such as the
            // "move 1 1.6 2" one place the camera before the own player is made. The two frames
            // give the join time to take effect on this side.
            App.Run(commands.Concat(new[] { "open North Field", "remote join Ivan Holt", "frames 2" }).ToArray());
            return Host.Commands.RemotePlayer;
        }

        /// <summary>
        /// The own player hangs under the main camera and is named after the signed-in account, so
        /// a null result means the own player is not in a room.
        /// </summary>
        private static Transform Own() => Camera.main.transform.Find("Ada Berg");

        private static AvatarReferences Avatar(Transform player) => player.GetComponentInChildren<AvatarReferences>();

        private static GameObject Ivan() => GameObject.Find("Space3D/Ivan Holt");

        [Fact]
        public void Open_JoinsTheProjectsRoom_ShowingTheSessionButtons_AndClosingLeavesIt()
        {
            App.SignIn();
            App.Run("open North Field", "gesture right PalmUp on", "wait 1");
            // Room names are built from the project id, so this shows that the room joined belongs
            // to the project that was opened.
            Assert.Contains(App.Get<IProjectService>().SelectedProject.Id, PhotonNetwork.CurrentRoom.Name);
            Assert.NotNull(GameObject.Find(Right + "Laser/Content"));

            App.Run("click " + Right + "Exit/Content");
            // Leaving hides the session buttons, and Photon is only checked once they are gone,
            // within a 5-second limit.
            Player.RunUntil(() => GameObject.Find(Right + "Laser/Content") == null, 5f);
            Assert.False(PhotonNetwork.InRoom);
        }

        [Fact]
        public void LostConnection_ReconnectsAndRejoinsTheRoom()
        {
            App.SignIn();
            App.Run("open North Field");
            var room = PhotonNetwork.CurrentRoom.Name;
            PhotonNetwork.NetworkingClient.SimulateConnectionLoss(true);
            App.Frames(2);
            // Two frames after the simulated loss, the own player must have been removed; the
            // 6-second wait then covers reconnecting and rejoining.
            Assert.Null(Own());
            Player.RunUntil(() => Own() != null, 6f);
            Assert.Equal(room, PhotonNetwork.CurrentRoom.Name);
        }

        [Fact]
        public void SyncedObject_SendsItsTransformToTheOthers_AndValuesByRpc()
        {
            var remote = Room();
            var window = new GameObject("Window").AddComponent<PhotonLocalTransform>();
            window.UniqueID = Guid.NewGuid().ToString();
            PhotonRoom.room.PhotonSyncService.SpawnSyncTransform(window.UniqueID);
            Assert.True(PhotonRoom.room.PhotonSyncService.ExistsAndIsAlive(window.UniqueID, out var synced));

            window.transform.localPosition = new Vector3(1f, 2f, 3f);
            App.Frames(1);
            var view = synced.GetComponent<PhotonView>().ViewID;
            // The first entry of the view's serialized state is the local position sent to the
            // remote client.
            Assert.Equal(new Vector3(1f, 2f, 3f), remote.State(view)[0]);

            // Two values within 200 ms: one RPC, with the last.
            synced.GetComponent<PhotonViewRPCManager>().SendValueRPC("Opacity", 0.25f, true);
            synced.GetComponent<PhotonViewRPCManager>().SendValueRPC("Opacity", 0.5f, true);
            // Waiting for the first RPC and then another half second gives a second RPC time to
            // arrive, and Single throws if one does. This proves the first value was dropped in
            // favour of the last.
            Player.RunUntil(() => remote.Rpcs.Any(r => r.viewId == view), 2f);
            App.Run("wait 0.5");
            Assert.Equal(new object[] { "Opacity", 0.5f }, remote.Rpcs.Single(r => r.viewId == view).args);
        }

        [Fact]
        public void Entering_MakesTheOwnPlayer_AtTheCamera_WithTheAccountsColouredAvatar()
        {
            Room("move 1 1.6 2");
            Assert.Equal(Camera.main.transform.position, Own().position);
            var avatar = Avatar(Own());
            Assert.True(avatar.gameObject.activeInHierarchy);
            // The own avatar's head is a SkinnedMeshRenderer, while a remote player's head (tested
            // below) is a plain MeshRenderer placeholder.
            Assert.IsType<SkinnedMeshRenderer>(avatar.PlaceholderHead.GetComponent<Renderer>());
            // This colour is the one the test account carries; if the account data changes, this
            // value must change with it.
            Assert.Equal(new Color(0.2f, 0.4f, 0.8f), avatar.Body.GetComponent<Renderer>().material.color);
        }

        [Fact]
        public void RemotePlayer_ShowsAPlaceholderInTheSharedSpace_FollowsItsMoves_AndGoes()
        {
            Room();
            Assert.IsType<MeshRenderer>(Avatar(Ivan().transform).PlaceholderHead.GetComponent<Renderer>());
            App.Run("remote move 1 0 2 90");
            Assert.Equal(new Vector3(1f, 0f, 2f), Ivan().transform.localPosition);
            // The yaw is compared to 2 decimal places because it comes back from a quaternion
            // through Euler angles.
            Assert.Equal(90f, Ivan().transform.localEulerAngles.y, 2);
            App.Run("remote leave", "frames 1");
            Assert.Null(Ivan());
        }

        [Fact]
        public void Avatars_ShowHandsBodyAndFace_AsTheCollaborationSettingsSay()
        {
            Room();
            var own = Avatar(Own()).GetComponent<OwnAvatarControl>();
            Assert.True(own.Hands.enabled && own.Body.enabled);
            Assert.Null(own.GetComponent<RemoteAvatarControl>());
            var remote = Avatar(Ivan().transform);
            Assert.True(remote.Body.activeSelf && remote.Neck.activeSelf && remote.Hands.activeSelf && remote.PlaceholderHead.activeSelf);
            Assert.Null(remote.GetComponent<OwnAvatarControl>());
        }

        [Fact]
        public void LaserToggle_ShowsTheLaserAtThePointersHit_AndTheOthersSeeIt()
        {
            var remote = Room();
            // A default unit BoxCollider centred at z 1.5 has its near face at z 1.0. The wall's x
            // range of -0.3 to 0.7 and y range of -1.3 to -0.3 put that face in the pointer's
            // path.
            new GameObject("Wall", typeof(BoxCollider)).transform.position = new Vector3(0.2f, -0.8f, 1.5f);
            App.Run("gesture right PalmUp on", "wait 1", "click " + Right + "Laser/Content", "frames 2");
            var laser = Own().Find("Laser");
            var line = laser.GetComponent<LineRenderer>();
            Assert.True(line.enabled);
            // The line's end point is local to the laser, so it is turned into world space; a z of
            // 1 means the laser stops at the wall's near face.
            Assert.Equal(1f, laser.TransformPoint(line.GetPosition(1)).z, 3);
            // After the first two state entries, the own player's view sends whether the laser is
            // on and its end point, so the remote client sees the same laser.
            Assert.Equal(new object[] { true, line.GetPosition(1) }, remote.State(Own().GetComponent<PhotonView>().ViewID).Skip(2));
        }

        [Fact]
        public void UILock_GoesOutToTheOthers_AndTheirsMakesTheElementNotInteractable()
        {
            var remote = Room();
            var locks = App.Get<IUIBLockService>();
            locks.BlockUIForOtherUsers("slider");
            Assert.True(locks.IsThisUserControllingUI("slider"));
            // A lock is both raised as an event, which the remote client sees last, and stored in
            // the room properties, so players who join later also find it.
            Assert.Contains("slider", (string)remote.Events.Last().CustomData);
            Assert.Contains("slider", (string)PhotonNetwork.CurrentRoom.CustomProperties[LockId]);

            RemoteLock(remote, "legend");
            Assert.False(locks.IsUIInteractable("legend"));
            Assert.False(locks.IsThisUserControllingUI("legend"));
        }

        [Fact]
        public void UILock_OfALeavingPlayer_IsFreed()
        {
            RemoteLock(Room(), "legend");
            App.Run("remote leave", "frames 1");
            // Locks held by an actor are released when that actor leaves.
            Assert.True(App.Get<IUIBLockService>().IsUIInteractable("legend"));
        }

        /// <summary>The other player's client sends its lock's generic command.</summary>
        private static void RemoteLock(RemoteClient remote, string element)
        {
            // The value array follows the layout the lock service expects: the lock id, the owning
            // actor, the element, and a final false flag.
            var command = new DataValueCommandDto { Id = LockId, Value = new object[] { LockId, remote.Player.ActorNumber, element, false } };
            // The app's own serialization service encodes the command, so it arrives in the form
            // the command bus reads for that event code.
            remote.RaiseEvent(CommandBus.CommandEventCode, App.Get<ICommandSerializationService>().Serialize(command));
            App.Frames(2);
        }

        [Fact]
        public void MicrophoneToggle_MutesTheVoice_AndARecordingIsPostedToTheProjectsTimeline()
        {
            App.SignIn();
            App.Run("open West Ridge", "gesture right PalmUp on", "wait 1", "click " + Right + "Microphone/Content");
            // The microphone button turns off voice transmission, but as the following steps show,
            // local recording still works.
            Assert.False(GameObject.Find("Voice").GetComponent<Recorder>().TransmitEnabled);
            var recording = App.Get<IMicrophoneAudioRecordingService>();
            Assert.False(App.Wait(recording.TryStartRecording()).Failed);
            Assert.True(recording.StopRecording(out var result));
            Assert.Equal("At WR-2", App.Wait(recording.UploadRecordingToTimeline(result, "At WR-2")).Content);
        }

        [Fact]
        public void Colocation_NotFound_ThenAHostedAnchor_IsFoundAndAlignedTo_AndLoadedAtTheNextStart()
        {
            App.SignIn();
            var settings = App.Get<IDeviceSettingsService>().Settings;
            try
            {
                App.Run("move 0 1.6 0 0 30");
                settings.ColocationActive.Value = true;
                Assert.NotNull(App.Until(Pages + "NotFound/Message"));
                App.Run("click " + Pages + "NotFound/Host", "frames 1");
                var marker = GameObject.Find("ColocationMarker").transform.position;
                // From height 1.6, the expected marker lies on the plane y = 0 at z = 1.6·√3 ≈
                // 2.771, which equals 1.6 / tan 30°. This matches a gaze tilted 30° down, as set
                // by the move command's last argument.
                Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 0f, 1.6f * Mathf.Sqrt(3f)), marker), 3);

                // Moving to x 2 after placing the anchor makes the next check meaningful: the
                // marker must stay where it was hosted, not follow the camera.
                App.Run("click " + Pages + "Host/Place", "frames 2", "move 2 1.6 0");
                settings.ColocationActive.Value = false;
                App.Run("wait 0.5");
                settings.ColocationActive.Value = true;
                Assert.NotNull(App.Until(Pages + "Found/Finish"));
                Assert.Equal(marker, GameObject.Find("ColocationMarker").transform.position);

                // The next start: the host as a new process on this device.
                var next = Process.Start(new ProcessStartInfo("dotnet", typeof(Host.Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true });
                next.StandardInput.Write("frames 10\nclick SignIn/Accounts/List/Ada Berg\nwait 2\ntype SignIn/Pincode/Input 123456\nwait 6\ncall ColocationAnchor Transform.get_position\nquit\n");
                next.StandardInput.Close();
                // The host echoes each command after "> " and prints its result on the next line.
                // That result must be the marker position formatted by Vector3.ToString.
                Assert.Contains($"> call ColocationAnchor Transform.get_position\n{marker}\n", next.StandardOutput.ReadToEnd());
            }
            finally
            {
                // Colocation is turned off and saved even when the test fails, so later tests and
                // later starts on this device do not begin with colocation active.
                App.Get<IDeviceSettingsService>().Settings.ColocationActive.Value = false;
                App.Get<IDeviceSettingsService>().SerializeSettings();
            }
        }
    }
}
