// The room windows as their prefabs hold them, kept where Resources.Load finds them: the window (its
// title, close button, loading indicator and content place, with the handlers of its selection,
// lock, visibility, attach, rotation and network twin) and the container of each kind of content;
// and the windows' context menus.
using Paroxe.PdfRenderer;
using Talneto.BaselineZ.Platform.Unity.ARRooms.UIControls.Video;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.PDFReader.Scripts;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.UIControl.CanvasUtils;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Systems.ContextMenus;
using Talneto.BaselineZ.Systems.Tooltip;
using Talneto.BaselineZHead.Systems.ContextMenus;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Selectable = Talneto.BaselineZ.Platform.Unity.Selection.Selectable;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds five templates, the window and one container for each of four content kinds, and
        /// registers each under a "Windows/" key; then it builds two context menus and assigns them
        /// to the four menu slots of prefabs, so only the PDF slot gets a menu of its own.
        /// </summary>
        private static void Windows(ContextMenuHeadPrefabs prefabs)
        {
            var window = Node(s_placeholders, "HoloWindow");
            // The window is made inactive before any component is added, so Unity holds back their
            // Awake and OnEnable until a copy is activated; by then the references below are
            // filled in.
            window.SetActive(false);
            window.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.9f, 0.05f);
            var holo = window.AddComponent<HoloWindow>();
            // Each listed handler type is added once, in the order of the array.
            foreach (var type in new[] { typeof(Selectable), typeof(LockSelectableHandler), typeof(WindowVisibilityHandler), typeof(AttachSelectableHandler),
                typeof(WindowRotationModeHandler), typeof(Magnetable), typeof(HoloWindowContentLoader), typeof(TurnOffMeshColliderWhenScaling),
                typeof(ManipulationMediator), typeof(PhotonLocalTransform), typeof(WindowReconnectHandler) })
            {
                window.AddComponent(type);
            }
            holo.MainCanvas = Node(window, "MainCanvas");
            holo.Title = Widget<TextMeshProUGUI>(holo.MainCanvas, "Title");
            holo.CloseButton = Widget<Button>(holo.MainCanvas, "Close");
            var loading = Node(window, "Loading");
            // The loading node starts hidden, so a new window shows no loading indicator until one
            // is shown for it.
            loading.SetActive(false);
            holo.LoadingIndicator = loading.AddComponent<LoadingIndicator>();
            FillReferences(holo.LoadingIndicator, Widget<TextMeshProUGUI>(loading, "Progress"), loading.AddComponent<FaceTheCamera>());
            holo.ContentParent = Node(window, "Content");
            Resources.Register("Windows/HoloWindow", window);

            // Each content container sits on its own node, apart from the window, so it can be
            // registered and loaded on its own.
            var image = Node(s_placeholders, "Image").AddComponent<Image2DContainer>();
            image.MainImage = Widget<Image>(image.gameObject, "Picture");
            image.BackgroundMeshes = Node(image.gameObject, "Background").transform;
            // The background gets the same 16:9 scale as the window's collider, so the image's
            // backing matches the window's outline.
            image.BackgroundMeshes.localScale = new Vector3(1.6f, 0.9f, 1f);
            image.BackRenderer = Widget<MeshRenderer>(image.BackgroundMeshes.gameObject, "Back");
            image.FrontRenderer = Widget<MeshRenderer>(image.BackgroundMeshes.gameObject, "Front");
            Resources.Register("Windows/Image", image);

            var video = Node(s_placeholders, "Video").AddComponent<Video2DContainer>();
            // The Unity player and the AVPro player each get their own child controller, and each
            // controller holds its own VideoPlayer (see VideoPlayer below).
            Set(video, "m_unityVideoPlayer", VideoPlayer(video, "UnityPlayer"));
            Set(video, "m_avproVideoPlayer", VideoPlayer(video, "AVProPlayer"));
            Set(video, "m_videoPlayerHandler", Widget<VideoPlayerHandler>(video.gameObject, "Controls"));
            Resources.Register("Windows/Video", video);

            var pdf = Node(s_placeholders, "PDF").AddComponent<PDFContainer>();
            pdf.PDFViewer = Widget<PDFViewer>(pdf.gameObject, "Viewer");
            ((RectTransform)pdf.PDFViewer.transform).sizeDelta = new Vector2(400f, 300f);
            // Both casts to RectTransform need the node to carry one; on a plain Transform they
            // throw InvalidCastException.
            pdf.PDFViewer.PageContainer = (RectTransform)Node(pdf.PDFViewer.gameObject, "Pages").transform;
            pdf.ControlManager = pdf.gameObject.AddComponent<HolowindowPDFControlManager>();
            // The control manager is given the same viewer as the container, so both act on one
            // PDF view.
            Set(pdf.ControlManager, "m_pdfViewer", pdf.PDFViewer);
            Resources.Register("Windows/PDF", pdf);

            var model = Node(s_placeholders, "Model3D").AddComponent<Model3DContainer>();
            model.InitialScaleReference = Node(model.gameObject, "Box").transform;
            // The box starts at half scale, 0.5 on every axis.
            model.InitialScaleReference.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            model.ModelParent = Node(model.gameObject, "Model").transform;
            Resources.Register("Windows/Model3D", model);

            // The chained assignment puts one menu object into three slots, so the image, video
            // and 3D model windows share it, and any change to it reaches all three.
            prefabs.ImageMenuPrefab = prefabs.VideoMenuPrefab = prefabs.Model3DMenuPrefab = WindowMenu<ContextMenuHead_HoloWindow>("WindowMenu");
            // ContextMenuHead_PDF meets WindowMenu's constraint, so the PDF menu gets the same
            // hide, lock, rotation and close entries, plus the resize toggle and the control bar
            // below.
            var pdfMenu = WindowMenu<ContextMenuHead_PDF>("PDFMenu");
            MenuToggle<ResizePDFButton>(pdfMenu, "Resize");
            var bar = Node(pdfMenu.gameObject, "PDFControls").AddComponent<PDFControlBar>();
            bar.PDFSlider = Widget<Slider>(bar.gameObject, "Scroll");
            bar.SliderHelper = bar.PDFSlider.gameObject.AddComponent<CanvasSliderHelper>();
            bar.PageUpButton = Widget<ContextMenuButtonUI>(bar.gameObject, "PageUp");
            bar.PageDownButton = Widget<ContextMenuButtonUI>(bar.gameObject, "PageDown");
            bar.PageText = Widget<TextMeshProUGUI>(bar.gameObject, "Page");
            // The bar and the PDF menu hold references to each other, and both links are set here.
            Set(bar, "m_contextMenuHolowindow", pdfMenu);
            Set(pdfMenu, "m_controlBar", bar);
            prefabs.PDFMenuPrefab = pdfMenu;
        }

        /// <summary>
        /// Gets the named child controller under the video container and gives it a VideoPlayer
        /// added on the controller's own GameObject.
        /// </summary>
        private static VideoController VideoPlayer(Video2DContainer video, string name)
        {
            var controller = Widget<VideoController>(video.gameObject, name);
            // In the type-argument position, VideoPlayer names the UnityEngine.Video component,
            // not this helper method, because only types are looked up there.
            Set(controller, "m_videoPlayer", controller.gameObject.AddComponent<VideoPlayer>());
            return controller;
        }

        /// <summary>A window's menu: hide, lock, rotation mode (its icon shows the mode a click gives) and close the window.</summary>
        private static T WindowMenu<T>(string name) where T : ContextMenuHead_HoloWindow
        {
            var menu = Menu<T>(name);
            Set(menu, "m_closeWindowButton", Widget<Button>(menu.gameObject, "CloseWindow"));
            MenuToggle<WindowVisibilityToggle>(menu, "Hide");
            MenuToggle<LockToggle>(menu, "Lock");
            var rotation = Node(menu.gameObject, "Rotation").AddComponent<WindowRotationModeToggle>();
            Set(rotation, "m_contextMenu", menu);
            // The toggle's button is added to the toggle's own GameObject rather than to a child.
            Set(rotation, "m_button", rotation.gameObject.AddComponent<ContextMenuButtonUI>());
            rotation.HorizontalIcon = Node(rotation.gameObject, "Horizontal");
            rotation.VerticalIcon = Node(rotation.gameObject, "Vertical");
            rotation.FreeRotateIcon = Node(rotation.gameObject, "FreeRotate");
            rotation.Tooltip = Widget<Tooltip>(rotation.gameObject, "Tooltip");
            // The tooltip's text component is added on the tooltip's own object and stored in its
            // m_text.
            Set(rotation.Tooltip, "m_text", rotation.Tooltip.gameObject.AddComponent<TextMeshProUGUI>());
            return menu;
        }
    }
}
