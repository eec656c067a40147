/*
 * Checks world switching, the environment dropdown, the floor grid, teleporting, the black fade
 * and the Igloo player and camera on a running app. The tests drive it through App calls and
 * command strings, then check scene objects found by hierarchy path. Worlds are picked by writing
 * the room name, and the wait lengths decide which stage of a wipe or fade the assertions see.
 */
using System.Collections.Generic;
using System.Linq;
using Igloo.Common;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.HEAD.WorldTransition;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.BlackFade;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Path of the dropdown; the tests append the list, item and label names to it.
        /// </summary>
        private const string Environment = "ProjectExplorer/Environment";

        /// <summary>
        /// Picks a world only by writing the RoomName display value; the transition service is
        /// expected to follow that value.
        /// </summary>
        private static void Enter(string world) => App.Get<IDisplayService>().SetValue("RoomName", world);

        /// <summary>
        /// Reads the alpha of the grid Image's material colour, not the alpha of the Image colour.
        /// </summary>
        private static float GridAlpha => GameObject.Find("WorldGrid/Grid").GetComponent<Image>().material.color.a;

        [Fact]
        public void Worlds_Register_AndAChangeOfRoomNameShowsTheNewWorld_AndPutsTheModelBackWhereTheWorldAsks()
        {
            App.SignIn();
            App.Run("open North Field");
            var worlds = App.Get<IWorldTransitionService>();
            // Exactly these three worlds must be registered, in this order, with GeoHouse as the
            // starting room.
            Assert.Equal(new[] { "GeoHouse", "Space", "Theatre" }, worlds.WorldContainers.Select(w => w.WorldName));
            Assert.Equal("GeoHouse", App.Get<IDisplayService>().RoomName);
            var model = GameObject.Find("Space3D/North Field").transform;
            model.position = new Vector3(1f, 0f, 2f);

            Enter("Space");
            // After waiting 1.1 the switch is done: the stars of Space exist, the GeoHouse root is
            // gone, the sun is off, and the model moved to (1, 0, 2) is back at the origin.
            App.Run("wait 1.1");
            Assert.Equal("Space", worlds.CurrentWorld.WorldName);
            Assert.NotNull(GameObject.Find("Space/Stars"));
            Assert.Null(GameObject.Find("GeoHouse"));
            Assert.False(GameObject.Find("Sun").GetComponent<Light>().enabled);
            Assert.Equal(Vector3.zero, model.position);
        }

        [Fact]
        public void Transition_WipesToBlack_SwitchesTheWorldsAtItsMiddle_ThenWipesBack()
        {
            App.SignIn();
            var worlds = App.Get<IWorldTransitionService>();
            var camera = Object.FindObjectOfType<TransitionCamera>(true).gameObject;
            var middle = new List<object>();
            // At the middle event, captures the wipe value, the active flags of both containers
            // and the current world, in the order the expected array below uses.
            worlds.OnMiddleTransition += p => middle.AddRange(new object[]
            {
                camera.GetComponentInChildren<MeshRenderer>().material.GetFloat("_Transition"),
                p.ContainerFrom.gameObject.activeSelf, p.ContainerTo.gameObject.activeSelf, worlds.CurrentWorld.WorldName
            });

            Enter("Space");
            // After waiting 0.2 the wipe camera is on but the world is still GeoHouse. The switch
            // waits for the middle, where the value is 1, the old container is off and the new one
            // is on.
            App.Run("wait 0.2");
            Assert.True(camera.activeSelf);
            Assert.Equal("GeoHouse", worlds.CurrentWorld.WorldName);
            App.Run("wait 1");
            Assert.Equal(new object[] { 1f, false, true, "Space" }, middle);
            Assert.False(camera.activeSelf);
            // Read with includeInactive because the wipe's renderer is inactive once the wipe
            // ends; the value must be reset to 0.
            Assert.Equal(0f, camera.GetComponentInChildren<MeshRenderer>(true).material.GetFloat("_Transition"));
        }

        /// <summary>A world picked while a transition runs is the one shown at its end.</summary>
        [Fact]
        public void Transition_AWorldPickedDuringIt_IsShownAtItsEnd()
        {
            App.SignIn();
            Enter("Space");
            App.Run("wait 0.2");
            // Picking GeoHouse 0.2 into the wipe must win over Space once the wipe ends.
            Enter("GeoHouse");
            App.Run("wait 1.1");
            Assert.NotNull(GameObject.Find("GeoHouse"));
            Assert.Null(GameObject.Find("Space"));
        }

        [Fact]
        public void EnvironmentDropdown_ListsTheSelectableWorldsByTheirUINames_AndPickingOneSetsRoomName()
        {
            App.SignIn();
            App.Run("click " + Environment);
            var items = GameObject.Find(Environment + "/Dropdown List").transform.Cast<Transform>().Select(t => t.name);
            // The dropdown shows two items for three registered worlds, each under its UI name
            // rather than its world name.
            Assert.Equal(new[] { "Item 0: Geo House", "Item 1: Open Space" }, items);

            App.Run("click " + Environment + "/Dropdown List/Item 1: Open Space");
            // The item writes the world name, not the UI name, and the list closes.
            Assert.Equal("Space", App.Get<IDisplayService>().RoomName);
            Assert.Null(GameObject.Find(Environment + "/Dropdown List"));
        }

        [Fact]
        public void EnvironmentDropdown_ShowsTheUINameOfAWorldChosenElsewhere()
        {
            App.SignIn();
            Enter("Space");
            // The label follows a room name set elsewhere at once, with no wait.
            Assert.Equal("Open Space", GameObject.Find(Environment + "/Label").GetComponent<TMP_Text>().text);
            Assert.Equal("Space", App.Get<IDisplayService>().RoomName);
        }

        [Fact]
        public void GridButton_TurnsTheGridOnAndOff_InAWorldWithoutAFloor()
        {
            App.SignIn();
            Enter("Space");
            // A palm-up gesture opens the hand menu, the click toggles the grid, and waiting 0.3
            // lets its fade finish.
            App.Run("gesture right PalmUp on", "wait 1.1", "click HandMenu/Panel/Right/Grid/Content", "wait 0.3");
            Assert.True(App.Get<IWorldTransitionService>().IsGridActive);
            Assert.NotNull(GameObject.Find("HandMenu/Panel/Right/Grid/Content/On"));
            Assert.Equal(0.5f, GridAlpha, 3);

            App.Run("click HandMenu/Panel/Right/Grid/Content", "wait 0.3");
            Assert.Equal(0f, GridAlpha);
        }

        [Fact]
        public void Grid_StaysUnderTheUserOnWholeMetres_AndShowsOnlyInAWorldWithoutAFloor()
        {
            App.SignIn();
            App.Run("move 2.6 1.6 -1.2");
            // The grid sits on whole metres at height 0: (2.6, 1.6, -1.2) rounds to (3, 0, -1).
            Assert.Equal(new Vector3(3f, 0f, -1f), GameObject.Find("WorldGrid").transform.position);

            App.Get<IWorldTransitionService>().IsGridActive = true;
            App.Run("wait 0.3");
            // The grid is active but still at alpha 0 in GeoHouse. It shows at 0.5 only in
            // floorless Space and goes back to 0 on returning.
            Assert.Equal(0f, GridAlpha);
            Enter("Space");
            App.Run("wait 1.3");
            Assert.Equal(0.5f, GridAlpha, 3);
            Enter("GeoHouse");
            App.Run("wait 1.3");
            Assert.Equal(0f, GridAlpha);
        }

        [Fact]
        public void Teleport_ShowsThePortalAndTheHitBoxWhileItLasts()
        {
            App.SignIn();
            var hitBox = GameObject.Find("Teleport/HitBox");
            var portal = GameObject.Find("Teleport/Portal").GetComponent<MeshRenderer>().material;
            App.Run("teleport 2 0 3", "wait 0.3");
            Assert.True(hitBox.GetComponent<BoxCollider>().enabled);
            Assert.True(hitBox.GetComponent<MeshRenderer>().enabled);
            // After 0.3 the hit box collides and is drawn, and the portal is over half opaque.
            // After 0.6 the collider is off and the camera stands at x 2, z 3; height is not
            // compared. After 1.1 the portal is clear.
            Assert.True(portal.GetFloat("_Opacity") > 0.5f);

            App.Run("wait 0.3");
            Assert.False(hitBox.GetComponent<BoxCollider>().enabled);
            Assert.Equal(new Vector2(2f, 3f), new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.z));
            App.Run("wait 0.5");
            Assert.Equal(0f, portal.GetFloat("_Opacity"));
        }

        [Fact]
        public void BlackFade_FadesEveryFaderOutAndBackIn_WithItsEvents()
        {
            App.Start(igloo: true);
            var fade = App.Get<IBlackFadeService>();
            var events = new List<string>();
            fade.OnFadeOutStart += () => events.Add("out");
            fade.OnFadeOutComplete += () => events.Add("black");
            fade.OnFadeInStart += () => events.Add("in");
            fade.OnFadeInComplete += () => events.Add("clear");
            var overlays = Object.FindObjectsOfType<BlackFader>().Select(f => f.canvasGroup).ToList();
            // The Igloo start is expected to bring exactly two faders.
            Assert.Equal(2, overlays.Count);

            App.Wait(fade.FadeOut());
            Assert.All(overlays, o => Assert.Equal(1f, o.alpha));
            App.Wait(fade.FadeIn());
            // Once faded in, the overlays are deactivated rather than left at alpha 0, and each
            // event has fired once, in this order.
            Assert.All(overlays, o => Assert.False(o.gameObject.activeSelf));
            Assert.Equal(new[] { "out", "black", "in", "clear" }, events);
        }

        [Fact]
        public void Igloo_FreezesThePlayerUntilTheRoomLoads_FollowsTheSettings_AndSendsItHomeOnLoad()
        {
            App.Start(igloo: true);
            Assert.True(Object.FindObjectOfType<PlayerManager>().PlayerFrozen);

            App.SignIn(igloo: true);
            var player = Object.FindObjectOfType<PlayerManager>();
            var cameras = Object.FindObjectOfType<IglooCameraManager>();
            var settings = App.Get<IDeviceSettingsService>().Settings;
            Assert.False(player.PlayerFrozen);
            // Each setting takes effect right after the assignment. Controller type 3 removes
            // rotation input, and turning smoothing off gives a SmoothTime of 10000. Eye distance
            // and stereo reach the camera manager as IPD and Stereo.
            settings.ControllerTypeSetting.Value = 3;
            Assert.Equal(PlayerManager.ROTATION_INPUT.NONE, player.rotationInput);
            settings.PointerSmoothingEnabledSetting.Value = false;
            Assert.Equal(10000f, player.SmoothTime);
            settings.EyeDistance.Value = 0.07f;
            settings.StereoMode.Value = true;
            Assert.Equal((true, 0.07f), (cameras.Stereo, cameras.IPD));

            player.transform.position = new Vector3(3f, 0f, 4f);
            App.Run("open North Field");
            // Opening a project sends the player from (3, 0, 4) back to the origin.
            Assert.Equal(Vector3.zero, player.transform.position);
        }

        [Fact]
        public void IglooCamera_DropsTheModelLayerWhenBlackForAHazardMesh_AndRestoresItForADirectory()
        {
            App.Start(igloo: true);
            var camera = GameObject.Find("Igloo/Camera").GetComponent<Camera>();
            var progress = App.Get<IProgressMonitorService>();
            progress.ProgressType = ProgressType.HazardMesh;
            App.Wait(App.Get<IBlackFadeService>().FadeOut());
            // The value ~1 clears only bit 0, so every layer but layer 0 is drawn once black for a
            // hazard mesh. The next fade, for a directory, sets -1, which has every bit set.
            Assert.Equal(~1, camera.cullingMask);
            progress.ProgressType = ProgressType.Directory;
            App.Wait(App.Get<IBlackFadeService>().FadeOut());
            Assert.Equal(-1, camera.cullingMask);
        }
    }
}
