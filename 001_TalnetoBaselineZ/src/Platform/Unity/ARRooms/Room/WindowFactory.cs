using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Domain;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Enums;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Photon;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;
using Gltf = SharpGLTF.Schema2;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Room
{
    /// <summary>
    /// Makes the room's windows: for a file of the open project, a networked window for everyone in
    /// the room and, on this device, a window under the project that shows the file in the container
    /// of its kind (the prefabs "Windows/HoloWindow" and "Windows/" + the kind, in Resources).
    /// </summary>
    public class WindowFactory
    {
        private const string RemoteWindowPrefab = "Photon/Prefabs/RemoteWindow";

        private static readonly Dictionary<string, ContextMenuType> s_kinds = new Dictionary<string, ContextMenuType>
        {
            { ".png", ContextMenuType.Image },
            { ".jpg", ContextMenuType.Image },
            { ".mp4", ContextMenuType.Video },
            { ".pdf", ContextMenuType.PDF },
            { ".glb", ContextMenuType.Model3D }
        };

        /// <summary>
        /// Spawns the networked window with its id at its place in the open project, its arguments
        /// holding the file's name. The window showing the file is made with it, unless it is still
        /// here (after a reconnect), when the new networked window links to it by the id.
        /// </summary>
        public Task<bool> SpawnWindowNetworkInitializer(string id, Vector3 position, Quaternion rotation, object[] args)
        {
            var prefabArgs = new PhotonSyncService.PhotonPrefabArgs(RemoteWindowPrefab, position, rotation, 0, args);
            return PhotonRoom.room.PhotonSyncService.SpawnAndRegister(prefabArgs, id, remote =>
            {
                if (!Object.FindObjectsOfType<PhotonLocalTransform>(true).Any(local => local.UniqueID == id))
                {
                    CreateWindow(id, position, rotation, args);
                }
            });
        }

        private static void CreateWindow(string id, Vector3 position, Quaternion rotation, object[] args)
        {
            var file = (string)args[0];
            var kind = s_kinds[Path.GetExtension(file).ToLowerInvariant()];
            var container = ServiceContainer.Instance.GetService<DiContainer>();
            var parent = ServiceContainer.Instance.GetService<IProjectService>().ProjectCollection.transform;
            var window = container.InstantiatePrefabForComponent<HoloWindow>(Resources.Load("Windows/HoloWindow"), parent);
            window.name = file;
            window.SetupHoloWindow(id, kind == ContextMenuType.Model3D, ROOM_AREA.CENTER);
            window.SetTitle(file);
            window.GetComponent<Selectable>().ContextMenuType = kind;
            window.GetComponent<PhotonLocalTransform>().UniqueID = id;
            window.GetComponent<WindowReconnectHandler>().SetParameters(id, position, rotation, args);
            window.ContentContainer = container.InstantiatePrefabForComponent<ContentContainer>(Resources.Load("Windows/" + kind), window.ContentParent.transform);
            window.GetComponent<HoloWindowContentLoader>().SetContentGetter(() => LoadContent(window, file));
            window.gameObject.SetActive(true);
            window.InitializeHoloWindow(true, position, rotation, Vector3.one);
        }

        /// <summary>
        /// Fills the window's container with the file: an image at its aspect ratio, a video played
        /// from a file on disk, a PDF's pages, or a 3D model fitted into its box.
        /// </summary>
        private static async Task LoadContent(HoloWindow window, string file)
        {
            var filler = new Content2DFiller();
            var download = new DownloadModel { Id = file, FileName = file };
            switch (window.ContentContainer)
            {
                case Video2DContainer video:
                    video.SetupVideoContainer(filler, new ContentItem { ContentSource = ContentSource.FromRepositoryStream, DownloadModel = download }, window);
                    break;
                case Image2DContainer image:
                    var texture = new Texture2D(2, 2) { name = file };
                    texture.LoadImage(await filler.DownloadRepositoryAttachment(download));
                    image.MainImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    image.SetBackgroundRatio(texture.width, texture.height);
                    break;
                case PDFContainer pdf:
                    pdf.PDFViewer.LoadDocumentFromBuffer(await filler.DownloadRepositoryAttachment(download), string.Empty);
                    break;
                case Model3DContainer model:
                    model.ModelParent.DestroyChildren();
                    model.InitContent3DModel(Import(await filler.DownloadRepositoryAttachment(download), file));
                    break;
            }
        }

        /// <summary>
        /// A binary glTF model as game objects: one for each node of its scene, placed as the node is,
        /// with the triangles of its mesh's first primitive; and an Animation with a clip for each of
        /// the model's animations.
        /// </summary>
        private static GameObject Import(byte[] glb, string name)
        {
            var model = Gltf.ModelRoot.ParseGLB(glb);
            var root = new GameObject(name);
            foreach (var node in model.DefaultScene.VisualChildren)
            {
                AddNode(node, root.transform);
            }

            if (model.LogicalAnimations.Count > 0)
            {
                var animation = root.AddComponent<Animation>();
                foreach (var clip in model.LogicalAnimations)
                {
                    animation.AddClip(new AnimationClip { name = clip.Name, length = clip.Duration }, clip.Name);
                }
            }

            return root;
        }

        private static void AddNode(Gltf.Node node, Transform parent)
        {
            var gameObject = new GameObject(node.Name);
            gameObject.transform.SetParent(parent, false);
            var local = node.LocalTransform;
            gameObject.transform.localPosition = new Vector3(local.Translation.X, local.Translation.Y, local.Translation.Z);
            gameObject.transform.localRotation = new Quaternion(local.Rotation.X, local.Rotation.Y, local.Rotation.Z, local.Rotation.W);
            gameObject.transform.localScale = new Vector3(local.Scale.X, local.Scale.Y, local.Scale.Z);
            if (node.Mesh != null)
            {
                var primitive = node.Mesh.Primitives[0];
                gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh
                {
                    name = node.Mesh.Name,
                    vertices = primitive.GetVertexAccessor("POSITION").AsVector3Array().Select(v => new Vector3(v.X, v.Y, v.Z)).ToArray(),
                    triangles = primitive.GetIndices().Select(i => (int)i).ToArray()
                };
                gameObject.AddComponent<MeshRenderer>();
            }

            foreach (var child in node.VisualChildren)
            {
                AddNode(child, gameObject.transform);
            }
        }
    }
}
