// The shared room's objects as the scenes and prefabs hold them: the voice components, the hand's
// pointer, the prefabs Photon makes (players, avatars, shared objects), the room's Photon objects, the
// hand menu's laser and microphone toggles and the colocation menu.
using System;
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar;
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Generating;
using Photon.Pun;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using Photon.Voice.Unity.UtilityScripts;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Networking.Body;
using Talneto.BaselineZ.Platform.Unity.Networking.Laser;
using Talneto.BaselineZ.Platform.Unity.Photon;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZHead.Systems.Colocation;
using Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts;
using Talneto.BaselineZPlatform.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The voice components, the right hand's pointer (at the head, aimed down at the floor in
        /// front), the avatar generator and the prefabs Photon makes.
        /// </summary>
        private static void BuildCollaboration(ApplicationScriptables scriptables)
        {
            // The voice object carries the microphone components, with the recorder and the Photon
            // voice network passed to it through Set, and also the component that saves the
            // outgoing stream to a file.
            var voice = new GameObject("Voice");
            var components = voice.AddComponent<MicrophoneComponents>();
            Set(components, "recorder", voice.AddComponent<Recorder>());
            Set(components, "photonVoiceNetwork", voice.AddComponent<PhotonVoiceNetwork>());
            voice.AddComponent<SaveOutgoingStreamToFile>();

            // The cast expects the scriptables to hold an AvatarSettings. If none does, Array.Find
            // returns null and the next line throws.
            var avatars = (AvatarSettings)Array.Find(scriptables.scriptableObjects, s => s is AvatarSettings);
            // The generator service sits on a child of s_placeholders and is stored as the prefab.
            // The placeholder template it gets has a plain mesh head, and the avatar template has
            // a skinned one.
            avatars.AvatarGeneratorPrefab = Part(s_placeholders, "AvatarGenerator").AddComponent<AvatarGeneratorService>();
            Set(avatars.AvatarGeneratorPrefab, "m_placeholderPrefab", AvatarTemplate("Placeholder", typeof(MeshRenderer)));
            Set(avatars.AvatarGeneratorPrefab, "m_avatarPrefab", AvatarTemplate("Avatar", typeof(SkinnedMeshRenderer)));

            // The cast needs Photon's prefab pool to be a DefaultPool, and each Register pairs a
            // resource path with a template built here.
            var pool = (DefaultPool)PhotonNetwork.PrefabPool;
            // The player's path is read from the avatar settings, while the two paths below are
            // fixed strings.
            pool.Register(avatars.PhotonUserPrefabLocation, PlayerTemplate());
            pool.Register("Photon/Prefabs/RemoteWindow", Part(s_placeholders, "RemoteWindow", typeof(PhotonView), typeof(PhotonSyncTransform), typeof(PhotonViewRPCManager)));
            pool.Register("Photon/Prefabs/SyncObject", Part(s_placeholders, "SyncObject", typeof(PhotonView), typeof(PhotonIdMapper)));
        }

        /// <summary>A player: its avatar's place (hidden until the avatar is there) and its laser.</summary>
        private static GameObject PlayerTemplate()
        {
            // Like the other templates, the player sits under s_placeholders and carries a
            // ZenAutoInjecter and a PhotonView beside the PhotonUser.
            var player = Part(s_placeholders, "PhotonUser", typeof(ZenAutoInjecter), typeof(PhotonView));
            var user = player.AddComponent<PhotonUser>();
            user.AvatarContainer = Part(player, "Avatar").transform;
            // The avatar container starts inactive, so nothing under it shows until it is turned
            // on.
            user.AvatarContainer.gameObject.SetActive(false);
            var laser = Part(player, "Laser");
            var line = laser.AddComponent<LineRenderer>();
            // The laser's line starts disabled. The LaserControl is given the line and the end
            // marker's renderer, and the user is given the control and the line.
            line.enabled = false;
            var control = laser.AddComponent<LaserControl>();
            FillReferences(control, line, Part(laser, "End", typeof(MeshRenderer)).GetComponent<MeshRenderer>());
            FillReferences(user, control, line);
            return player;
        }

        /// <summary>An avatar: body, neck, hands and head (skinned for a made avatar, not for a placeholder).</summary>
        private static AvatarReferences AvatarTemplate(string name, Type head)
        {
            // Both avatar templates get the same children. Only the head's component type differs,
            // taken from the head argument.
            var avatar = Part(s_placeholders, name, typeof(ZenAutoInjecter)).AddComponent<AvatarReferences>();
            avatar.Body = Part(avatar.gameObject, "Body", typeof(SkinnedMeshRenderer));
            avatar.Neck = Part(avatar.gameObject, "Neck");
            avatar.Hands = Part(avatar.gameObject, "Hands", typeof(SkinnedMeshRenderer));
            avatar.PlaceholderHead = Part(avatar.gameObject, "Head", head);
            // The own-avatar control gets the body's and hands' skinned renderers, and the remote
            // control gets the references object, so every avatar template carries both controls.
            var own = avatar.gameObject.AddComponent<OwnAvatarControl>();
            own.Body = avatar.Body.GetComponent<SkinnedMeshRenderer>();
            own.Hands = avatar.Hands.GetComponent<SkinnedMeshRenderer>();
            avatar.gameObject.AddComponent<RemoteAvatarControl>().AvatarReferences = avatar;
            return avatar;
        }

        /// <summary>
        /// Passing false to SetParent keeps the new object's local values, so it sits at its
        /// parent's origin with no rotation and unit scale.
        /// </summary>
        private static GameObject Part(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The room's Photon objects (the sync service's view, the room, the scene references) and colocation.</summary>
        private static void BuildCollaborationRoom()
        {
            // A single object holds the PhotonView, the room and the sync service, and the room is
            // handed the sync service directly.
            var photon = new GameObject("Photon", typeof(PhotonView));
            photon.AddComponent<PhotonRoom>().PhotonSyncService = photon.AddComponent<PhotonSyncService>();
            new GameObject("SceneReferences").AddComponent<SceneReferences>();

            // The same marker visual goes to both the host and discovery managers, and the anchor
            // loader is given both managers.
            var marker = new GameObject("ColocationMarker").AddComponent<ColocationPlacementVisual>();
            var managers = new GameObject("Colocation");
            var discovery = managers.AddComponent<ColocationDiscoveryManager>();
            var host = managers.AddComponent<ColocationHostManager>();
            FillReferences(host, marker);
            FillReferences(discovery, marker);
            FillReferences(managers.AddComponent<ColocationLoadLocalAnchorManager>(), discovery, host);

            // The pages sit under a MenuStackControllerWithFade. The array holds Start, Found,
            // NotFound and Host in that order, and the indexes below rely on that order.
            var menu = new GameObject("ColocationMenu", typeof(RectTransform));
            var stack = Node(menu, "Pages").AddComponent<MenuStackControllerWithFade>();
            var pages = Array.ConvertAll(new[] { "Start", "Found", "NotFound", "Host" }, name => Page(stack.gameObject, name).AddComponent<CanvasGroup>().transform);
            var colocationMenu = menu.AddComponent<ColocationMenu>();
            // The menu is given the stack, the Start page, its own CanvasGroup and a Close button.
            FillReferences(colocationMenu, stack, pages[0], menu.AddComponent<CanvasGroup>(), Widget<Button>(menu, "Close"));

            var start = pages[0].gameObject.AddComponent<ColocationStartPage>();
            FillReferences(start, stack, discovery, Widget<Button>(start.gameObject, "SkipAndHost"));
            // Set links the start page to the found, not-found and host pages by field name.
            Set(start, "m_sessionFoundPage", pages[1]);
            Set(start, "m_sessionNotFoundPage", pages[2]);
            Set(start, "m_hostPage", pages[3]);
            FillReferences(pages[1].gameObject.AddComponent<ColocationSessionFoundPage>(), Widget<Button>(pages[1].gameObject, "Finish"), colocationMenu);
            Widget<TextMeshProUGUI>(pages[2].gameObject, "Message").text = "No session found in this room.";
            var notFound = pages[2].gameObject.AddComponent<ColocationSessionNotFoundPage>();
            FillReferences(notFound, stack, Widget<Button>(pages[2].gameObject, "Retry"));
            // The not-found page links back to the start page for a retry and on to the host page,
            // with its own Host button.
            Set(notFound, "m_searchForSessionPage", pages[0]);
            Set(notFound, "m_hostPage", pages[3]);
            Set(notFound, "m_hostButton", Widget<Button>(pages[2].gameObject, "Host"));
            // The host page has no page component. Its Place button calls the host manager's
            // PlaceAnchor directly.
            Widget<Button>(pages[3].gameObject, "Place").onClick.AddListener(host.PlaceAnchor);
        }

        /// <summary>The hand menu's toggles that show while the user is in a shared room.</summary>
        private static void CollaborationButtons(HandMenuButtonCollection collection)
        {
            // The laser toggle is added before the microphone toggle.
            HandButton<HandMenuLaserToggle>(collection, "Laser");
            HandButton<HandMenuMicrophoneToggle>(collection, "Microphone");
        }
    }
}
