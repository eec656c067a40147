// The XR rig of the HEAD scene, as the scene holds it: the origin with the head (the main camera and
// its ray), two controllers with their models and rays, two tracked hands, the avatar's hands, the
// desktop players and the scripts that switch between them, the cursor and the interaction manager.
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls;
using Talneto.BaselineZHead.ControllerInput;
using Talneto.BaselineZHead.Scripts.Controllers;
using Talneto.BaselineZHead.Systems.ControllerInput;
using Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable;
using Talneto.BaselineZHead.Systems.XR;
using Talneto.BaselineZHead.Systems.XR.Scripts;
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Hands;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Management;
using UnityEngine.XR.OpenXR;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The rig; the project's XR settings list the OpenXR loader, which starts once a runtime is
        /// installed (the host's runtime command).
        /// </summary>
        private static void BuildXRRig()
        {
            new GameObject("XR Interaction Manager").AddComponent<XRInteractionManager>();
            var origin = new GameObject("XROrigin");
            Camera.main.transform.SetParent(origin.transform, false);
            var headRay = Pointer(Camera.main.gameObject, "HeadRay");
            var left = Controller(origin, "LeftController", XRNode.LeftHand);
            var right = Controller(origin, "RightController", XRNode.RightHand);
            var leftHand = Hand(origin, "LeftHand", Handedness.Left);
            var rightHand = Hand(origin, "RightHand", Handedness.Right);

            var avatar = new GameObject("Avatar");
            avatar.transform.SetParent(origin.transform, false);
            var tracker = avatar.AddComponent<HandTracker>();
            Set(tracker, "m_leftHand", Model(avatar, "AvatarLeftHand").transform);
            Set(tracker, "m_rightHand", Model(avatar, "AvatarRightHand").transform);
            Set(avatar.AddComponent<HandTrackerController>(), "m_handTracker", tracker);

            var handManager = origin.AddComponent<ControllerHandManager>();
            Set(handManager, "m_leftHand", leftHand);
            Set(handManager, "m_rightHand", rightHand);
            Set(handManager, "m_leftController", left);
            Set(handManager, "m_rightController", right);
            Set(handManager, "m_headRay", headRay);
            var xr = origin.AddComponent<BaselineZPCXRController>();
            Set(xr, "m_vrCompatibleScene", ApplicationConstants.RoomScene);
            Set(xr, "m_controllerHandManager", handManager);
            var players = origin.AddComponent<BaselineZPCControllerManager>();
            Set(players, "m_roomScene", ApplicationConstants.RoomScene);
            Set(players, "m_playerMouseController", origin.AddComponent<OpenXRPlayer>());
            Set(players, "m_playerController", origin.AddComponent<OpenXRPCControllerPlayer>());

            var models = origin.AddComponent<OpenXROculusControllerHelper>();
            foreach (var (model, side) in new[] { ("Rift", left), ("Quest2", left), ("Vive", left), ("Rift", right), ("Quest2", right), ("Vive", right) })
            {
                var field = "m_model" + (model == "Vive" ? "Vive" : "OculusTouch" + model) + (side == left ? "Left" : "Right") + "Controller";
                Set(models, field, Model(side.transform.Find("Model").gameObject, model));
            }

            var cursor = new GameObject("Cursor");
            cursor.AddComponent<MeshRenderer>();
            cursor.AddComponent<ModeIndicator>();
            XRGeneralSettings.Instance.Manager.TryAddLoader(ScriptableObject.CreateInstance<OpenXRLoader>());
        }

        /// <summary>
        /// A controller at the hand's node: its grabber, its model (hidden while it lies still) and
        /// its ray.
        /// </summary>
        private static GameObject Controller(GameObject origin, string name, XRNode node)
        {
            var controller = new GameObject(name);
            controller.transform.SetParent(origin.transform, false);
            Set(controller.AddComponent<XRController>(), "m_ControllerNode", node);
            controller.AddComponent<XRDirectInteractor>();
            controller.AddComponent<HideInactiveControllers>().VisibilityParent = Model(controller, "Model");
            Pointer(controller, "Ray");
            return controller;
        }

        /// <summary>A tracked hand: its model, posed at the wrist, and the ray from it.</summary>
        private static GameObject Hand(GameObject origin, string name, Handedness handedness)
        {
            var hand = new GameObject(name);
            hand.transform.SetParent(origin.transform, false);
            var driver = hand.AddComponent<XRHandSkeletonDriver>();
            driver.handedness = handedness;
            var model = Model(hand, "Model");
            Set(driver, "m_JointTransformReferences", new List<JointToTransformReference> { new JointToTransformReference { xrHandJointID = XRHandJointID.Wrist, jointTransform = model.transform } });
            Pointer(model, "Ray");
            return hand;
        }

        private static GameObject Model(GameObject parent, string name)
        {
            var model = new GameObject(name);
            model.transform.SetParent(parent.transform, false);
            model.AddComponent<MeshRenderer>();
            return model;
        }

        private static GameObject Pointer(GameObject parent, string name)
        {
            var ray = new GameObject(name);
            ray.transform.SetParent(parent.transform, false);
            ray.AddComponent<XRInteractorLineVisualCustom>();
            return ray;
        }
    }
}
