// The worlds and their transitions, as the HEAD scenes hold them: the XR rig's teleportation, the
// black fader and the transition camera in the first scene; the world containers, their light, the
// floor grid, the teleport's portal and hit box and the environment dropdown in the room; and, for
// the Igloo start, the objects of the PC Igloo scene.
using Igloo.Common;
using Talneto.BaselineZ.HEAD.WorldTransition;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Scenes.PC.Igloo;
using Talneto.BaselineZHead.Systems.BlackFade;
using Talneto.BaselineZHead.Systems.ControllerInput.Teleportation;
using Talneto.BaselineZHead.Systems.Loading;
using Talneto.BaselineZHead.Systems.UIAura.Scripts;
using Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts;
using Talneto.BaselineZHead.Systems.WorldTransition.Scripts;
using Talneto.BaselineZPlatform.Systems.ProjectExplorer;
using Talneto.BaselineZPlatform.Systems.Rendering;
using TMPro;
using Unity.XR.CoreUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using Zenject;

namespace Host
{
    public static partial class Scenes
    {
        private static bool s_igloo;

        /// <summary>
        /// The XR rig: its teleportation provider moves the user half a second after a teleport
        /// begins; the camera's black fader and the loading fade (HoloLens only); the transition
        /// camera, shown during a transition.
        /// </summary>
        private static void BuildRig(GameObject origin)
        {
            origin.AddComponent<XROrigin>();
            origin.AddComponent<LocomotionSystem>();
            var provider = origin.AddComponent<TeleportationProvider>();
            Set(provider, "m_DelayTime", 0.5f);
            Set(origin.AddComponent<TeleportManager>(), "m_teleportationProvider", provider);
            Fader(Camera.main.gameObject);
            Part(origin, "Loading").AddComponent<HololensLoadingTransition>();

            var transition = Part(origin, "TransitionCamera");
            transition.SetActive(false);
            transition.AddComponent<TransitionCamera>();
            var mask = Part(transition, "TransitionMask");
            mask.AddComponent<MeshRenderer>();
            mask.AddComponent<TransitionMask>();
            if (s_igloo) BuildIgloo();
        }

        /// <summary>
        /// The PC Igloo scene's objects: the Igloo player with its crosshair and camera manager, the
        /// scene manager that keeps them in step with the settings, the dome camera and its fader.
        /// </summary>
        private static void BuildIgloo()
        {
            var igloo = new GameObject("Igloo");
            var player = igloo.AddComponent<PlayerManager>();
            player.crosshair = Part(igloo, "Crosshair").AddComponent<Crosshair>();
            var manager = igloo.AddComponent<IglooSceneManager>();
            Set(manager, "m_sceneToLoadIgloo", ApplicationConstants.RoomScene);
            FillReferences(manager, player, igloo.AddComponent<IglooCameraManager>());
            var camera = Part(igloo, "Camera");
            FillReferences(camera.AddComponent<IglooCamera>(), camera.AddComponent<Camera>());
            Fader(camera);
        }

        private static void Fader(GameObject parent)
        {
            var fader = Part(parent, "BlackFade").AddComponent<BlackFader>();
            fader.canvasGroup = Widget<CanvasGroup>(fader.gameObject, "Black");
            fader.fadeDuration = 0.5f;
        }

        /// <summary>
        /// The room's worlds: Geo House (shown at start) and Open Space (no floor, no sun; entering
        /// it resets the model and the player) are offered to the user, Theatre is not. Also the
        /// sun, the floor grid, the teleport's portal and hit box, the project explorer's
        /// environment dropdown, and in Igloo the screen main menu's Igloo settings.
        /// </summary>
        private static void BuildWorlds(SceneContext room, GameObject screenMenu)
        {
            new GameObject("Sun") { tag = "SceneLight" }.AddComponent<Light>().type = LightType.Directional;
            World(room, "GeoHouse", "Geo House", "Floor", true, true);
            var space = World(room, "Space", "Open Space", "Stars", true, false);
            Set(space, "m_hasFloor", false);
            Set(space, "m_directionalLightEnabled", false);
            Set(space, "m_forcePlayerReset", true);
            var dark = ScriptableObject.CreateInstance<RenderSettingsWrapper>();
            Set(dark, "m_ambientLight", Color.black);
            Set(space, "m_renderSettingsWrapper", dark);
            World(room, "Theatre", "Theatre", "Stage", false, false);

            var grid = new GameObject("WorldGrid").AddComponent<WorldGrid>();
            var image = Widget<Image>(grid.gameObject, "Grid");
            image.sprite = (Sprite)Placeholder(typeof(Sprite), "Grid");
            image.material = new Material((Shader)null);
            Set(grid, "m_gridImage", image);

            var teleport = new GameObject("Teleport");
            var portal = Part(teleport, "Portal").AddComponent<ShowPortalDuringTeleport>();
            Set(portal, "material", portal.gameObject.AddComponent<MeshRenderer>().material);
            Set(portal, "maxOpacity", 0.8f);
            Set(portal, "showSpeed", 2f);
            Set(portal, "hideSpeed", 2f);
            var hitBox = Part(teleport, "HitBox");
            hitBox.AddComponent<BoxCollider>();
            hitBox.AddComponent<MeshRenderer>();
            hitBox.AddComponent<EnableHitBoxDuringTeleport>();

            var environment = Node(new GameObject("ProjectExplorer", typeof(RectTransform)), "Environment");
            var dropdown = environment.AddComponent<TMP_Dropdown>();
            dropdown.captionText = Widget<TextMeshProUGUI>(environment, "Label");
            Set(environment.AddComponent<EnvironmentDropdown>(), "m_dropdown", dropdown);
            if (s_igloo) screenMenu.AddComponent<UIAuraIglooConnection>();
        }

        /// <summary>A world with its own scene context under the room's, holding its content.</summary>
        private static WorldContainer World(SceneContext room, string name, string uiName, string content, bool selectable, bool atStart)
        {
            var container = new GameObject(name).AddComponent<WorldContainer>();
            container.GetComponent<SceneContext>().ParentSceneContext = room;
            Part(container.gameObject, content);
            Set(container, "m_worldName", name);
            Set(container, "m_uiWorldName", uiName);
            Set(container, "m_isUserSelectable", selectable);
            Set(container, "m_isVisibleAtStart", atStart);
            return container;
        }

        /// <summary>The hand menu's button that turns the floor grid on and off, in the HEAD app.</summary>
        private static void GridHandButton(HandMenuButtonCollection collection)
        {
            Set(HandButton<GridButton>(collection, "Grid"), "m_applicationTypes", new[] { ApplicationType.HEAD });
        }

        private static GameObject Part(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
