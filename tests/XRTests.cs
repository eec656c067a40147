/*
 * Tests XR input on the PC build: controller grabs and two-handed scaling, mouse grabs, hand
 * tracking, Shift+H mode switching, the desktop player, the cursor, idle controllers and focus
 * loss. Most tests start through XR, so the controllers, not tracked hands, are active until a
 * test turns a hand on. Positions are compared within a tolerance by Near.
 */
using Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZHead.ControllerInput;
using Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable;
using Talneto.BaselineZHead.Systems.XR.Scripts;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class XRTests
    {
        /// <summary>
        /// The one item that the grab, mouse and cursor tests target.
        /// </summary>
        private const string Item = "SharedViewer/SharedProject/Space3D/North Field/NF-2";

        /// <summary>Signs in, which opens the room, and switches the PC to XR with a headset's runtime; no hand is tracked.</summary>
        private static void XR(params string[] commands)
        {
            App.SignIn();
            // Both hands go off before the toggle so that XR starts on controllers; the commands
            // passed in run after it.
            App.Run("hand left off", "hand right off", "runtime Oculus", "key LeftShift+H");
            App.Run(commands);
        }

        /// <summary>
        /// The tolerance is 0.01, and the failure message shows both points.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not {expected}");

        [Fact]
        public void Controller_GrabsAnItem_AndMovesAndTurnsIt()
        {
            XR("open North Field", "pose right 0.2 1.1 0.3");
            var item = GameObject.Find(Item).transform;
            var start = item.position;
            Assert.Equal(ApplicationType.HEAD, App.Get<ApplicationType>());
            Assert.NotNull(item.GetComponent<PCGrabInteractableCustom>());

            App.Run("grab right " + Item, "pose right 0.5 1.2 0.3 90", "wait 1", "release right grip");
            // The pose moves by (0.5-0.2, 1.2-1.1, 0) = (0.3, 0.1, 0) and turns to 90, so the item
            // must follow by the same offset and yaw, to whole degrees.
            Near(start + new Vector3(0.3f, 0.1f, 0f), item.position);
            Assert.Equal(90f, item.eulerAngles.y, 0);
        }

        [Fact]
        public void TwoControllers_ScaleAnItem_AsTheirDistanceChanges()
        {
            XR("open North Field", "pose left -0.2 1.1 0.3", "pose right 0.2 1.1 0.3");
            var item = GameObject.Find(Item).transform;
            var start = item.position;
            // The controllers go from 0.4 to 0.8 apart, giving a scale of 0.8 / 0.4 = 2. Their
            // midpoint stays at x 0, so the position must not change.
            App.Run("grab left " + Item, "grab right " + Item, "pose left -0.4 1.1 0.3", "pose right 0.4 1.1 0.3", "wait 1");
            App.Run("release left grip", "release right grip");
            Near(2f * Vector3.one, item.localScale);
            Near(start, item.position);
        }

        [Fact]
        public void Mouse_GrabsAnItem_AndTheWheelPushesItAlongThePointer()
        {
            App.SignIn();
            App.Run("open North Field", "input 1", "move 0 0.5 -1");
            var item = GameObject.Find(Item).transform;
            var distance = Vector3.Distance(Camera.main.transform.position, item.position);
            App.Run("mouse " + Item, "hold Mouse0", "scroll 1", "release Mouse0");
            // Input 1 selects the mouse player; one wheel step pushes the held item one unit
            // farther from the camera, to three decimals.
            Assert.Equal(distance + 1f, Vector3.Distance(Camera.main.transform.position, item.position), 3);
        }

        [Fact]
        public void TrackedHands_ShowTheHandModels_AndTheAvatarHandsFollowThem()
        {
            XR();
            var tracker = GameObject.Find("Avatar").GetComponent<HandTracker>();
            Assert.NotNull(GameObject.Find("XROrigin/RightController"));
            App.Run("hand right on", "pose right 0.3 1.2 0.4");
            // The tracked hand replaces the controller, the avatar switches to the hand-tracking
            // provider, and the avatar hand takes the posed local position.
            Assert.NotNull(GameObject.Find("XROrigin/RightHand/Model"));
            Assert.Null(GameObject.Find("XROrigin/RightController"));
            Assert.IsType<OpenXRHandTrackingProvider>(tracker.RightHandTracker);
            Assert.Equal(new Vector3(0.3f, 1.2f, 0.4f), GameObject.Find("Avatar/AvatarRightHand").transform.localPosition);

            // Turning the hand off and leaving XR brings back the head ray, with no controller and
            // the simulated provider.
            App.Run("hand right off", "key LeftShift+H");
            Assert.NotNull(GameObject.Find("XROrigin/Main Camera/HeadRay"));
            Assert.Null(GameObject.Find("XROrigin/RightController"));
            Assert.IsType<SimulationAvatarHandTrackingProvider>(tracker.RightHandTracker);
        }

        [Fact]
        public void ShiftH_SwitchesXR_InTheRoomOnly_ToTheModeOfTheRuntime()
        {
            App.Start();
            App.Run("runtime Oculus", "key LeftShift+H");
            // Before sign-in the toggle leaves XR disabled. In the room the runtime picks Immersa
            // or VR, and a second press disables XR.
            Assert.Equal(XRMode.Disabled, App.Get<IPCXRService>().ActiveXRMode);

            App.SignIn();
            App.Run("runtime Monado (Collabora)", "key LeftShift+H");
            Assert.Equal(XRMode.Immersa, App.Get<IPCXRService>().ActiveXRMode);
            App.Run("key LeftShift+H");
            Assert.Equal(XRMode.Disabled, App.Get<IPCXRService>().ActiveXRMode);
            App.Run("runtime Oculus", "key LeftShift+H");
            Assert.Equal(XRMode.VR, App.Get<IPCXRService>().ActiveXRMode);
        }

        [Fact]
        public void DesktopPlayer_IsTheOneOfTheInputType_InTheRoomOnly()
        {
            App.Start();
            App.Run("input 1");
            // Before sign-in, input 1 leaves the mouse player off. In the room, input 1 enables
            // only the mouse player and input 2 only the controller player.
            Assert.False(GameObject.Find("XROrigin").GetComponent<OpenXRPlayer>().enabled);

            App.SignIn();
            var mouse = GameObject.Find("XROrigin").GetComponent<OpenXRPlayer>();
            var keys = GameObject.Find("XROrigin").GetComponent<OpenXRPCControllerPlayer>();
            App.Run("input 1");
            Assert.True(mouse.enabled && !keys.enabled);
            App.Run("input 2");
            Assert.True(!mouse.enabled && keys.enabled);
        }

        [Fact]
        public void Cursor_SitsOnThePointersHit_ElseTwoMetresAlongTheRay()
        {
            App.SignIn();
            var cursor = GameObject.Find("Cursor").transform;
            App.Run("move 0 0.5 -1");
            // With nothing hit, the cursor sits two metres along the ray, going from z -1 to z 1.
            // Over the item it sits on the hit, 0.05 short of the item's z. With input 1 there is
            // no cursor at all.
            Assert.Equal(new Vector3(0f, 0.5f, 1f), cursor.position);

            App.Run("open North Field", "move 0.05 0.5 -1");
            Near(new Vector3(0.05f, 0.5f, GameObject.Find(Item).transform.position.z - 0.05f), cursor.position);
            App.Run("input 1");
            Assert.Null(GameObject.Find("Cursor"));
        }

        [Fact]
        public void IdleController_HidesAfterTheTimeout_AndShowsWhenMoved()
        {
            XR();
            App.Get<PlatformSpecificRuntimeVariableSettings>().InactiveControllerTimeout = 0.5f;
            // With a 0.5 timeout, the model is there after waiting 0.4 and gone after 0.9 in all;
            // a new pose brings it back at once.
            App.Run("pose right 0.25 1.1 0.3", "wait 0.4");
            Assert.NotNull(GameObject.Find("XROrigin/RightController/Model"));
            App.Run("wait 0.5");
            Assert.Null(GameObject.Find("XROrigin/RightController/Model"));
            App.Run("pose right 0.3 1.1 0.3");
            Assert.NotNull(GameObject.Find("XROrigin/RightController/Model"));
        }

        /// <summary>The app makes the hider on Android only; added here as it makes it there.</summary>
        [Fact]
        public void LostFocus_HidesTheControllersModelsAndRays()
        {
            XR();
            new GameObject(nameof(HideTrackedVisualsWithoutFocus)).AddComponent<HideTrackedVisualsWithoutFocus>();
            var model = GameObject.Find("XROrigin/RightController/Model").GetComponent<MeshRenderer>();
            var ray = GameObject.Find("XROrigin/RightController/Ray").GetComponent<XRInteractorLineVisualCustom>();
            App.Run("focus off");
            // Losing focus turns off the model's renderer and the ray visual together, and
            // regaining focus turns both back on.
            Assert.False(model.enabled || ray.enabled);
            App.Run("focus on");
            Assert.True(model.enabled && ray.enabled);
        }
    }
}
