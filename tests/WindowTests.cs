/*
 * Opens project files in windows through the app's command runner, then checks how each content
 * type is shown and how windows are hidden, moved, attached, locked, rotated and shared over
 * Photon. Window signs in, opens the project and a file, and waits until loading ends. XRWindow
 * does the same with a simulated controller, so grab and release commands can move the window.
 * Windows are found by path under the project's Space3D node and their menus under the UI aura,
 * and each test drives them by clicking those paths.
 */
using System.IO;
using System.Linq;
using Photon.Pun;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Program.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Path prefix of the open project's objects. A window sits under it, named after its file.
        /// </summary>
        private const string Project = "SharedViewer/SharedProject/Space3D/North Field/";
        /// <summary>
        /// Path of the window menu that appears when a window is clicked.
        /// </summary>
        private const string Menu = "UIAura/Menus/WindowMenu(Clone)/";

        /// <summary>Signs in, runs the commands, opens North Field and its file in a window, as the content browser does, and waits for the content.</summary>
        private static HoloWindow Window(string file, params string[] commands)
        {
            App.SignIn();
            App.Run(commands.Concat(new[] { "open North Field", "window " + file }).ToArray());
            // The window object is named after its file under the project path.
            var window = App.Until(Project + file).GetComponent<HoloWindow>();
            // Waits up to five seconds for the content to finish loading before the tests inspect
            // it.
            Player.RunUntil(() => !window.IsLoading, 5f);
            return window;
        }

        /// <summary>As Window, with the PC in XR, no hand tracked and the right controller in front of the user.</summary>
        private static HoloWindow XRWindow(string file) => Window(file, "hand left off", "hand right off", "runtime Oculus", "key LeftShift+H", "pose right 0.2 1.1 0.3");

        /// <summary>
        /// Compares vectors within 0.01 units, for positions that pass through physics or
        /// animation.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not {expected}");

        [Fact]
        public void Window_ShowsTheFile_WithItsTitle_AndAnImageAtItsAspectRatio()
        {
            var window = Window("nf-map.png");
            Assert.Equal("nf-map.png", window.Title.text);
            // The test image is 4 by 2, so the sprite keeps that size and the background is scaled
            // to a width-over-height ratio of 2.
            var image = (Image2DContainer)window.ContentContainer;
            Assert.Equal(new Rect(0f, 0f, 4f, 2f), image.MainImage.sprite.rect);
            Assert.Equal(2f, image.BackgroundMeshes.localScale.x / image.BackgroundMeshes.localScale.y, 3);
        }

        [Fact]
        public void Hide_FromTheMenu_HidesTheWindow_AndShowingItReloadsTheContentWithTheLoadingIndicator()
        {
            var window = Window("nf-map.png");
            // Clicking the window opens its menu, and Hide removes the window from the scene.
            App.Run("click " + Project + "nf-map.png", "click " + Menu + "Hide");
            Assert.Null(GameObject.Find(Project + "nf-map.png"));
            // The On child marks the Hide toggle as active.
            Assert.NotNull(GameObject.Find(Menu + "Hide/On"));

            // Showing the window again starts a reload, so the loading indicator appears at once
            // and goes away when loading ends.
            window.Toggle();
            Assert.True(window.LoadingIndicator.gameObject.activeSelf);
            Player.RunUntil(() => !window.IsLoading, 5f);
            Assert.False(window.LoadingIndicator.gameObject.activeSelf);
        }

        [Fact]
        public void Showing_AWindowWhoseFileFailsToLoad_EndsTheLoading_AndTheNextShowLoadsItAgain()
        {
            var window = Window("nf-map.png");
            var image = ((Image2DContainer)window.ContentContainer).MainImage;
            var file = Path.Combine(Application.streamingAssetsPath, "nf-map.png");
            // Moving the file away makes the next load fail, and the finally block puts it back so
            // later loads and tests find it.
            File.Move(file, file + ".away");
            try
            {
                App.Run("click " + Project + "nf-map.png", "click " + Menu + "Hide");
                window.Toggle();
                // Loading must end even though the file is missing, or this wait times out.
                Assert.True(Player.RunUntil(() => !window.IsLoading, 5f));
            }
            finally
            {
                File.Move(file + ".away", file);
            }
            var sprite = image.sprite;
            // Hides and shows the window again. With the file back, a new load should replace the
            // sprite kept before.
            window.Toggle();
            window.Toggle();
            Assert.True(Player.RunUntil(() => image.sprite != sprite, 5f));
        }

        [Fact]
        public void Video_PlaysTheFileWrittenToDisk_OnUnitysPlayerForADemo_ForItsLength()
        {
            var player = Window("nf-survey.mp4").GetComponentInChildren<VideoPlayer>();
            Player.RunUntil(() => player.isPlaying, 5f);
            // The test expects Unity's own video player, playing a copy written under persistent
            // data rather than the streaming asset.
            Assert.Equal("UnityPlayer", player.name);
            Assert.StartsWith(Path.Combine(Application.persistentDataPath, "ProjectContent"), player.url);
            Assert.Equal(2.0, player.length, 3);
            // The clip is 2 seconds long, so after 2.1 seconds it has stopped.
            App.Run("wait 2.1");
            Assert.False(player.isPlaying);
        }

        [Fact]
        public void Model_FitsCentredInItsBox_WithColliders_AndPlaysItsFirstAnimation()
        {
            var window = Window("nf-model.glb");
            var container = (Model3DContainer)window.ContentContainer;
            var triangle = container.ModelParent.GetComponentInChildren<MeshRenderer>();
            var size = triangle.bounds.size;
            // The model's largest extent equals the box's reference scale, so the model fits the
            // box exactly along its longest axis.
            Assert.Equal(container.InitialScaleReference.localScale.x, Mathf.Max(size.x, size.y, size.z), 3);
            Near(container.ModelParent.position, triangle.bounds.center);
            // The model's mesh colliders are handed to the grab component, so the model can be
            // grabbed.
            Assert.Contains(triangle.GetComponent<MeshCollider>(), window.GetComponent<XRGrabInteractableCustom>().Colliders);
            var animation = container.ModelParent.GetComponentInChildren<Animation>();
            Assert.True(animation.isPlaying);
            Assert.Equal("Spin", animation.clip.name);
        }

        [Fact]
        public void Pdf_ShowsItsPages_GoesToTheNextPage_AndShowsWholePages()
        {
            var pages = Window("nf-report.pdf").GetComponentInChildren<Paroxe.PdfRenderer.PDFViewer>().PageContainer;
            Assert.Equal(2, pages.childCount);
            Assert.Equal("North Field well report", pages.GetChild(0).GetComponent<TMP_Text>().text);
            const string bar = "UIAura/Menus/PDFMenu(Clone)/PDFControls/";
            // PageUp moves to page 2, and the scroll slider moves to that page's offset.
            App.Run("click " + Project + "nf-report.pdf", "click " + bar + "PageUp");
            Assert.Equal("2", GameObject.Find(bar + "Page").GetComponent<TMP_Text>().text);
            Assert.Equal(400f, GameObject.Find(bar + "Scroll").GetComponent<Slider>().value);

            // Resize switches the viewer to showing whole pages, which changes the page height.
            App.Run("click UIAura/Menus/PDFMenu(Clone)/Resize");
            Assert.NotNull(GameObject.Find("UIAura/Menus/PDFMenu(Clone)/Resize/On"));
            Assert.Equal(300f, ((RectTransform)pages.GetChild(0)).sizeDelta.y);
        }

        [Fact]
        public void LockedWindow_DoesNotMoveWhenGrabbed()
        {
            var window = XRWindow("nf-map.png");
            App.Run("click " + Project + "nf-map.png", "click " + Menu + "Lock");
            Assert.True(window.IsLocked);
            var start = window.transform.position;
            // The grip moves the controller by 0.3 along x and 0.1 along y, and a locked window
            // must stay exactly where it was.
            App.Run("grab right " + Project + "nf-map.png", "pose right 0.5 1.2 0.3", "wait 0.5", "release right grip");
            Assert.Equal(start, window.transform.position);
        }

        [Fact]
        public void Window_DroppedOnAnItem_AttachesToIt_AndDroppedBesideIt_ComesBack()
        {
            var window = XRWindow("nf-map.png");
            var item = GameObject.Find(Project + "NF-2").transform;
            // The controller starts at the XRWindow pose. Adding the offset from the window to the
            // item moves the grabbed window onto the item.
            var hand = new Vector3(0.2f, 1.1f, 0.3f) + item.position - window.transform.position;
            App.Run("grab right " + Project + "nf-map.png", $"pose right {hand.x} {hand.y} {hand.z}", "wait 0.5", "release right grip", "frames 2");
            Assert.Equal(item, window.transform.parent);
            // The attachment is recorded by the item's ID.
            Assert.Equal("nf-w2", window.AttachParentID);

            var pinned = window.transform.localPosition;
            var path = Project + "NF-2/nf-map.png";
            // Dropped half a unit beside the item, the window first lands away from its pinned
            // spot.
            App.Run("grab right " + path, $"pose right {hand.x + 0.5f} {hand.y} {hand.z}", "wait 0.5", "release right grip", "frames 2");
            Assert.True(Vector3.Distance(pinned, window.transform.localPosition) > 0.4f);
            // After 1.2 seconds it has moved back to its pinned position on the same item.
            App.Run("wait 1.2");
            Assert.Equal(item, window.transform.parent);
            Near(pinned, window.transform.localPosition);
        }

        [Fact]
        public void RotationMode_LaysAFlatWindowDown_AndStandsItUp()
        {
            var window = Window("nf-map.png");
            App.Run("click " + Project + "nf-map.png", "click " + Menu + "Rotation");
            // Rotation lays the window flat by turning it 90 degrees about x. The Vertical child
            // shows that the next click stands it up again.
            Assert.Equal(90f, window.transform.localEulerAngles.x, 1);
            Assert.NotNull(GameObject.Find(Menu + "Rotation/Vertical"));
            App.Run("click " + Menu + "Rotation");
            Assert.Equal(0f, window.transform.localEulerAngles.x, 1);
        }

        [Fact]
        public void ScaledWindow_TurnsItsCollidersOff_UntilTheScaleRests()
        {
            var collider = Window("nf-map.png").GetComponent<BoxCollider>();
            // Scaling disables the collider for the frame in which the scale changes. One frame
            // later, once the scale rests, it is on again.
            collider.transform.localScale = 1.2f * Vector3.one;
            App.Frames(1);
            Assert.False(collider.enabled);
            App.Frames(1);
            Assert.True(collider.enabled);
        }

        [Fact]
        public void Window_IsNetworkedWithItsIdPlaceAndFile_AndCloseRemovesItForEveryone()
        {
            App.SignIn();
            // A simulated remote player joins before the window opens, so it receives the window's
            // creation.
            App.Run("open North Field", "remote join Ivan Holt", "window nf-map.png");
            var window = App.Until(Project + "nf-map.png").GetComponent<HoloWindow>();
            var remote = Host.Commands.RemotePlayer;
            // The sync service knows the window by its Id. Its Photon view carries the file name
            // as instantiation data, and the remote player sees the local position.
            Assert.True(PhotonRoom.room.PhotonSyncService.ExistsAndIsAlive(window.Id, out var synced));
            var view = synced.GetComponent<PhotonView>();
            Assert.Equal(new object[] { "nf-map.png" }, view.InstantiationData);
            Assert.Equal(window.transform.localPosition, remote.State(view.ViewID)[0]);

            App.Run("click " + Project + "nf-map.png", "click " + Menu + "CloseWindow", "frames 2");
            Assert.Null(GameObject.Find(Project + "nf-map.png"));
            // Closing sends a destroy RPC naming the window's Id and removes the window from the
            // sync service.
            Assert.Contains(remote.Rpcs, rpc => rpc.method == "RPC_DestroyAndRemove" && (string)rpc.args[0] == window.Id);
            Assert.False(PhotonRoom.room.PhotonSyncService.ExistsAndIsAlive(window.Id, out _));
        }

        [Fact]
        public void LostConnection_SpawnsTheOpenWindowAgain_LinkedToIt()
        {
            // A new process has no scene references of an app before, kept across scene loads.
            foreach (var references in Object.FindObjectsOfType<SceneReferences>()) Object.DestroyImmediate(references.gameObject);
            var window = Window("nf-map.png");
            var local = window.GetComponent<PhotonLocalTransform>();
            // After the connection drops, the local window loses its remote copy. Within 20
            // seconds it gets a new one, created again from the file name.
            PhotonNetwork.NetworkingClient.SimulateConnectionLoss(true);
            App.Frames(2);
            Assert.True(local.Remote == null);
            Player.RunUntil(() => local.Remote != null, 20f);
            Assert.Equal(new object[] { "nf-map.png" }, local.Remote.photonView.InstantiationData);
            Assert.NotNull(GameObject.Find(Project + "nf-map.png"));
        }
    }
}
