/*
 * Checks the room interface of the HEAD app: the aura that follows the head, the compass, menu
 * positioning, the wrist hand menu and its buttons, hover effects and a pop-up button. Most tests
 * start through Room, which signs in, runs the given commands, then raises the right wrist menu.
 * Buttons are therefore looked up under the Right path and read through HandMenuButton.IsActive.
 * Private serialized fields are set with Host.Scenes.Set before the objects they configure run.
 * Services fetched from App then show what a click changed.
 */
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.MRTK.Tools;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Compass;
using Talneto.BaselineZ.Platform.Unity.Compass.Services;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Systems.Probe;
using Talneto.BaselineZHead.Systems.UIControls;
using Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts;
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class RoomTests
    {
        /// <summary>
        /// Path to the right-hand panel of the wrist menu; button names are appended to it.
        /// </summary>
        private const string Right = "HandMenu/Panel/Right/";

        /// <summary>Signs in to the HEAD app, which opens the room, and shows the right wrist menu.</summary>
        private static void Room(params string[] commands)
        {
            App.SignIn();
            App.Run(commands);
            // The gesture and its one-second wait come after the caller's commands, so the menu
            // appears after any project those commands open.
            App.Run("gesture right PalmUp on", "wait 1");
        }

        /// <summary>
        /// GameObject.Find needs the button's object to be active, so a button read here with
        /// IsActive false is present in the scene, not an inactive object.
        /// </summary>
        private static HandMenuButton Button(string name) => GameObject.Find(Right + name).GetComponent<HandMenuButton>();

        /// <summary>
        /// Distance between the HorizontalPosition of each transform, taken as 2D points.
        /// </summary>
        private static float Distance(Transform a, Transform b) => Vector2.Distance(a.HorizontalPosition(), b.HorizontalPosition());

        [Fact]
        public void Open_PutsTheDemosItemsInTheRoom()
        {
            App.SignIn();
            App.Run("open North Field");
            // Once opened, North Field's root holds eight item children.
            Assert.Equal(8, GameObject.Find("Space3D/North Field").transform.childCount);
        }

        [Fact]
        public void Aura_FollowsTheHead_AndKeepsItsMenusOnTheCylinder()
        {
            Room("open North Field");
            // With the head at (0, 1.6, 3), the aura moves to (0, 0, 2); opening the screen menu
            // gives a menu to test.
            App.Run("move 0 1.6 3", "click " + Right + "ScreenMenu/Content");
            var aura = GameObject.Find("UIAura").transform;
            Assert.Equal(new Vector3(0f, 0f, 2f), aura.position);

            var menu = GameObject.Find("UIAura/Menus/ScreenMainMenu").transform;
            // Pushes the menu 5 right and 4 up. One frame later it is back at a horizontal
            // distance of 2.15 (1.25 plus 0.9) from the aura and a height of 3.1 (the head's 1.6
            // plus 1.5).
            menu.position = aura.position + new Vector3(5f, 4f, 0f);
            App.Frames(1);
            Assert.Equal(1.25f + 0.9f, Distance(menu, aura), 3);
            Assert.Equal(1.6f + 1.5f, menu.position.y, 3);
        }

        [Fact]
        public void Aura_StaysWithinTheMovementRadius_ThenMovesToItsEdge()
        {
            Room();
            var aura = GameObject.Find("UIAura").transform;
            // At (0.6, 0.6) the head is about 0.85 from the aura horizontally and the aura stays
            // at the origin. At (0, 3) the aura lands at (0, 0, 2), one unit short of the head,
            // which is consistent with a movement radius of one.
            App.Run("move 0.6 1.6 0.6");
            Assert.Equal(Vector3.zero, aura.position);
            App.Run("move 0 1.6 3");
            Assert.Equal(new Vector3(0f, 0f, 2f), aura.position);
        }

        [Fact]
        public void Aura_KeepsTheUsersYawAcrossATeleport()
        {
            // The head yaw is 30 when B is pressed, then 50. The aura keeps 30, sitting 20 degrees
            // behind the head.
            Room("move 0 1.6 0 30", "key B", "move 0 1.6 0 50");
            var aura = GameObject.Find("UIAura").transform;
            Assert.Equal(30f, aura.eulerAngles.y, 2);

            var teleport = App.Get<ITeleportationService>();
            // The head arrives from the teleport at yaw 140. The aura keeps the 20 degree offset,
            // 140 - 20 = 120, and moves to the new horizontal position.
            teleport.StartTeleportation();
            App.Run("move 4 1.6 2 140");
            teleport.EndTeleportation();
            Assert.Equal(120f, aura.eulerAngles.y, 2);
            Assert.Equal(new Vector3(4f, 0f, 2f), aura.position);
        }

        [Fact]
        public void Compass_PointsAtAPointOfInterest_WithItsNameAndDistance()
        {
            Room();
            var well = new GameObject("Well").transform;
            well.position = new Vector3(3f, -2f, 4f);
            // A point of interest at (3, -2, 4) yields a pointer in the compass after one frame.
            App.Get<ICompassService>().AddPointOfInterest(new PointOfInterest("NF-1", well, Color.red));
            App.Frames(1);

            var pointer = GameObject.Find("UIAura/Compass/Pointer(Clone)").transform;
            Assert.Equal("NF-1", pointer.Find("Canvas/Name").GetComponent<TMP_Text>().text);
            // 5.0 is sqrt(3² + 4²), the horizontal distance from the origin with the -2 height
            // left out. 36.87 is atan2(3, 4) in degrees, the yaw toward x = 3, z = 4.
            Assert.Equal("(5.0 m)", pointer.Find("Canvas/Distance").GetComponent<TMP_Text>().text);
            Assert.Equal(36.87f, pointer.eulerAngles.y, 2);
            // Only the red channel is compared, which is enough to show the point's colour reached
            // the pointer material.
            Assert.Equal(Color.red.r, pointer.GetComponentInChildren<MeshRenderer>().material.color.r);
        }

        /// <summary>Menu positions are kept on Quest, bound here as a Quest build binds it.</summary>
        [Fact]
        public void MenuPositioner_RestoresAMovedMenu_OnTheNextStart()
        {
            // Each call builds a fresh container from App.Start and binds the application type to
            // Quest, so the positioner runs as on a Quest build.
            GameObject Menu()
            {
                var quest = new DiContainer(App.Start());
                quest.Bind<ApplicationType>().FromInstance(ApplicationType.Quest);
                var go = new GameObject("Menu");
                // Unity runs Awake and OnEnable only on activation, so keeping the object inactive
                // puts the id and injected bindings in place before either runs.
                go.SetActive(false);
                Host.Scenes.Set(go.AddComponent<MenuPositioner>(), "m_id", "Test menu");
                quest.Inject(go.GetComponent<MenuPositioner>());
                go.SetActive(true);
                App.Frames(1);
                return go;
            }

            var menu = Menu();
            // Moving and deactivating the first menu, then building a second with the same id,
            // expects the second to start at the first one's position.
            menu.transform.localPosition = new Vector3(1f, 2f, 3f);
            menu.SetActive(false);
            var restored = Menu();
            Assert.Equal(new Vector3(1f, 2f, 3f), restored.transform.localPosition);

            restored.SetActive(false);
            var settings = App.Get<IDeviceSettingsService>();
            // Clears and saves the stored menu positions so the position kept here does not carry
            // into later tests.
            settings.Settings.MenuPositions.Value.Clear();
            settings.SerializeSettings();
        }

        [Fact]
        public void HandMenu_ShowsAtTheWristForTheGesture_ElseAtTheControllerWhileItsButtonIsHeld()
        {
            Room();
            Assert.NotNull(GameObject.Find(Right));
            // With the gesture, the menu sits at (0.2, -0.4, 0.3).
            Assert.Equal(new Vector3(0.2f, -0.4f, 0.3f), GameObject.Find("HandMenu").transform.position);

            // Without the gesture, holding the left controller's secondary button shows the left
            // panel instead, and releasing it hides that panel again.
            App.Run("gesture right PalmUp off", "hold left secondary");
            Assert.NotNull(GameObject.Find("HandMenu/Panel/Left"));
            Assert.Null(GameObject.Find(Right));
            App.Run("release left secondary");
            Assert.Null(GameObject.Find("HandMenu/Panel/Left"));
        }

        [Fact]
        public void HandMenu_LaysTheShownButtonsOnAnArc_AndHidesAButtonWithAnEmptySubMenu()
        {
            Room("open North Field");
            // These are the buttons shown for an open project, in hierarchy order.
            string[] shown = { "Camera", "Scale", "Measure", "Legend", "Probe", "Grid", "ScreenMenu", "Laser", "Microphone", "Exit" };
            Assert.Equal(shown, GameObject.Find(Right).GetComponentsInChildren<HandMenuButton>().Where(b => b.IsActive).Select(b => b.name));
            for (int i = 0; i < shown.Length; i++)
            {
                // Button i of n is rotated about z to -90 + ((n - 1) / 2 - i) * 30, so the arc is
                // centred on -90. With ten buttons Camera is at 45 and Exit at -225, the same as
                // 135, which DeltaAngle accounts for.
                Assert.Equal(0f, Mathf.DeltaAngle(-90f + (4.5f - i) * 30f, Button(shown[i]).transform.localEulerAngles.z), 2);
            }
            // The first and last shown buttons take distinct end background sprites.
            Assert.Equal("m_firstButtonVisual", Button("Camera").transform.Find("Background").GetComponent<Image>().sprite.name);
            Assert.Equal("m_lastButtonVisual", Button("Exit").transform.Find("Background").GetComponent<Image>().sprite.name);

            var subMenu = new GameObject("SubMenu");
            // An empty collection flagged as a sub menu under Probe's content hides Probe after
            // the wait. The nine buttons left are re-laid around centre 4, so ScreenMenu, now
            // index 5, goes to -90 + (4 - 5) * 30 = -120.
            Host.Scenes.Set(subMenu.AddComponent<Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts.HandMenuButtonCollection>(), "m_isSubMenu", true);
            subMenu.transform.SetParent(GameObject.Find(Right + "Probe/Content").transform, false);
            App.Run("wait 2");
            Assert.False(Button("Probe").IsActive);
            Assert.Equal(0f, Mathf.DeltaAngle(-120f, Button("ScreenMenu").transform.localEulerAngles.z), 2);
        }

        [Fact]
        public void HandMenuButtons_ShowWithAProject_UnlessAPublishedPresentationHidesThem()
        {
            Room();
            // Without a project, the Scale button is not shown.
            Assert.False(Button("Scale").IsActive);
            // Flags Scale to hide during presentations and makes the room a published presentation
            // before any project opens.
            Host.Scenes.Set(GameObject.Find(Right + "Scale").GetComponent<ScaleToolButton>(), "m_hideOnPresentation", true);
            var presentation = App.Get<PresentationSetupService>();
            presentation.IsPresentationRoom = presentation.IsPresentationPublished = true;

            App.Run("open North Field", "wait 1");
            // Measure is not flagged, so it shows; Scale stays hidden until controls are enabled
            // and the project is reopened.
            Assert.True(Button("Measure").IsActive);
            Assert.False(Button("Scale").IsActive);
            presentation.DoEnableControls = true;
            // Reopening has the buttons check the presentation again, now with DoEnableControls
            // true.
            App.Run("open North Field", "wait 1");
            Assert.True(Button("Scale").IsActive);
        }

        [Fact]
        public void HandMenuButtons_OpenTheCameraPanelAtTheHand_AndTurnTheToolsOn()
        {
            Room("open North Field");
            // Clicks five buttons in turn; the service states below show each one took effect.
            foreach (var button in new[] { "Camera", "Scale", "Measure", "Legend", "Probe" }) App.Run($"click {Right}{button}/Content");
            App.Run("wait 1");

            Assert.NotNull(GameObject.Find(Right + "Scale/Content/On"));
            Assert.True(App.Get<IToolService>().GetToolState(typeof(ScaleTool)));
            Assert.Equal(DisplayTool.Measurement, App.Get<IRayTipToolsService>().Tool);
            Assert.True(App.Get<ILegendService>().LegendVisible);
            Assert.True(App.Get<IProbeService>().ProbeEnabled);
            Assert.NotNull(GameObject.Find("CameraPanel/Parent/Canvas"));
            // The camera panel opens at the hand menu's position, (0.2, -0.4, 0.3), with its
            // content at half scale.
            Assert.Equal(new Vector3(0.2f, -0.4f, 0.3f), GameObject.Find("CameraPanel").transform.position);
            Assert.Equal(0.5f, GameObject.Find("CameraPanel/Parent").transform.localScale.x);

            // Closing the panel also removes the Camera button's On marker.
            App.Run("click CameraPanel/Parent/Canvas/Close", "wait 1");
            Assert.Null(GameObject.Find("CameraPanel/Parent/Canvas"));
            Assert.Null(GameObject.Find(Right + "Camera/Content/On"));
        }

        [Fact]
        public void CoreTableAndSave_HideForADemoWithoutCores_AndTheCoreTableShowsWithCores()
        {
            Room("open North Field");
            Assert.False(Button("Save").IsActive);
            Assert.False(Button("CoreTable").IsActive);

            // After the core set is added, OnProjectLoad is called directly so the button checks
            // the project again without reopening it, and is then clicked.
            App.Get<IProjectService>().Project.Add(new CoreSet(new ItemId("cores")));
            App.Run($"call {Right}CoreTable CoreTableToolToggle.OnProjectLoad", "wait 1", $"click {Right}CoreTable/Content");
            Assert.True(Button("CoreTable").IsActive);
            Assert.True(App.Get<IToolService>().GetToolState(typeof(WellCoreTableTool)));
        }

        [Fact]
        public void Save_ShowsForTheAccountsCloudProject_AndStoresItAsItsNewHeadCommit()
        {
            Room("open West Ridge", "wait 1");
            Assert.True(Button("Save").IsActive);

            App.Run($"click {Right}Save/Content", "wait 0.5");
            // App.Wait blocks until the head commit of the project's repository is returned; it
            // must carry the message written by the save.
            var head = App.Wait(App.Get<Talneto.BaselineZ.Platform.Core.Cloud.IBaselineZCloudService>().Projects.Repository.GetHeadCommit("cloud-west-ridge", default));
            Assert.Equal("Saved by Ada Berg", head.Message);
        }

        [Fact]
        public void ScreenMainMenu_Opens_WithItsProjectButtonsOnlyForAProject()
        {
            Room();
            App.Run($"click {Right}ScreenMenu/Content");
            Assert.NotNull(GameObject.Find("UIAura/Menus/ScreenMainMenu"));
            Assert.Null(GameObject.Find("ScreenMainMenu/ProjectButtons"));
            App.Run("open North Field");
            Assert.NotNull(GameObject.Find("ScreenMainMenu/ProjectButtons/Legend"));
        }

        [Fact]
        public void HoverEffects_GrowFadeAndColourWhileHovered()
        {
            Room("open North Field");
            // Hovering grows the Scale content to 1.1. Moving the hover to the aura handle returns
            // it to 1 and brings the ring to full opacity.
            App.Run("hover " + Right + "Scale/Content", "wait 1");
            Assert.Equal(1.1f, GameObject.Find(Right + "Scale/Content").transform.localScale.x, 3);
            App.Run("hover UIAura/UIHandle", "wait 1");
            Assert.Equal(1f, GameObject.Find(Right + "Scale/Content").transform.localScale.x, 3);
            Assert.Equal(1f, GameObject.Find("UIAura/UIHandle/Ring").GetComponent<Image>().color.a, 3);

            // The camera panel's Close button turns cyan while hovered.
            App.Run($"click {Right}Camera/Content", "wait 1", "hover CameraPanel/Parent/Canvas/Close", "wait 1");
            Assert.Equal(new Color(0f, 1f, 1f, 1f), GameObject.Find("CameraPanel/Parent/Canvas/Close").GetComponent<Image>().color);
        }

        [Fact]
        public void PopUpButton_TakesItsColourForTheGlowAndOutline()
        {
            // App.Start runs before the components are built, with no sign-in, since only the
            // button itself is tested.
            App.Start();
            var popUp = new GameObject("Button").AddComponent<GenericPopUpButtonHEAD>();
            var glow = new GameObject("Glow").AddComponent<Image>();
            var outline = new GameObject("Outline").AddComponent<Image>();
            var title = new GameObject("Title").AddComponent<TextMeshProUGUI>();
            Host.Scenes.Set(popUp, "m_glowImage", glow);
            Host.Scenes.Set(popUp, "m_outline", outline);
            // The title is supplied through FillReferences rather than by a named field.
            Host.Scenes.FillReferences(popUp, title);
            // MonoConstructor sets the title text and applies its one colour to both the glow and
            // the outline.
            popUp.MonoConstructor("Save", Color.green);
            Assert.Equal("Save", title.text);
            Assert.Equal(Color.green, glow.color);
            Assert.Equal(Color.green, outline.color);
        }
    }
}
