// The presentation's UI, as the HEAD app's first scene holds it: the PC canvas with its backdrop,
// whose part after the sign-in holds the presentation's panels (the presenter's step editor, the
// spectator's step panels, the overview and the role toggles).
using System.Collections.Generic;
using Assets.Talneto.BaselineZHead.Systems.UIControls.Buttons;
using Talneto.BaselineZ.Platform.HEAD.Systems.Presentation;
using Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZHead.Systems.XR.Scripts;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the creator, spectator and overview under one Panels node, then wires them to the
        /// controller. Last it sets up the PC canvas that switches between loading, sign-in and the
        /// presentation.
        /// </summary>
        private static void BuildPresentation()
        {
            // The scene must already hold an object named EventSystem. GameObject.Find returns
            // null otherwise, and adding the XR input module would throw.
            GameObject.Find("EventSystem").AddComponent<XRUIInputModule>();
            var canvas = new GameObject("PCCanvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            var ui = Node(canvas, "UI");
            // The whole presentation starts inactive. The canvas controller is later given it as
            // the UI shown after login.
            var presentation = Inactive(ui, "Presentation");
            var panels = Node(presentation, "Panels");
            var creator = Creator(panels);
            var spectator = Spectator(panels);
            var overview = Overview(panels);

            var controller = presentation.AddComponent<PresentationController>();
            presentation.AddComponent<PresentationShortcutsController>();
            controller.PresentationCollection = panels;
            controller.PresentationCreatorPanel = creator;
            controller.SpectatorPanel = spectator;
            // Both role toggles are separate inactive nodes under Panels, each built the same way
            // by RoleToggle.
            controller.PresenterRoleToggle = RoleToggle(panels, "PresenterToggle");
            controller.SpectatorRoleToggle = RoleToggle(panels, "SpectatorToggle");
            Set(controller, "audioSource", presentation.AddComponent<AudioSource>());
            // The spectator's Overview button is found by name, so Spectator must have created it
            // first. A click toggles the overview panel built by Overview.
            spectator.transform.Find("Overview").GetComponent<Button>().onClick.AddListener(overview.ToggleOverviewPanel);

            var pc = canvas.AddComponent<PCUICanvasController>();
            Set(pc, "m_background", Node(canvas, "Background").AddComponent<CanvasGroup>());
            Set(pc, "m_nonLoadingUI", ui);
            Set(pc, "m_uiAfterLogin", presentation);
            Set(pc, "m_loadingUI", Node(canvas, "Loading"));
            // Only the creator and the overview's inner Panel are listed as needing the backdrop.
            // The spectator panels are not.
            Set(pc, "m_gameObjectsRequiringBackground", new List<GameObject> { creator, overview.Panel });
            Set(pc, "m_sceneToLoadAfterLoginUI", ApplicationConstants.RoomScene);
        }

        /// <summary>The presenter's step editor: the steps with their buttons, and its side panel.</summary>
        private static GameObject Creator(GameObject panels)
        {
            var creator = Inactive(panels, "Creator");
            var panel = creator.AddComponent<PresentationCreatorPanelController>();
            // true makes the steps scroll horizontally only. The overview passes false and scrolls
            // vertically.
            var (scroll, steps) = ScrollView(creator, true);
            panel.StepsScrollRect = scroll;
            panel.StepsParent = steps;
            // The add-step button is placed inside the scroll content, among the steps.
            panel.AddStepButton = Widget<Button>(steps.gameObject, "AddStep");
            panel.SelectFirstStepButton = Widget<Button>(creator, "First");
            panel.SelectPreviousStepButton = Widget<Button>(creator, "Previous");
            panel.SelectNextStepButton = Widget<Button>(creator, "Next");
            panel.SelectLastStepButton = Widget<Button>(creator, "Last");
            var text = Node(creator, "Text");
            // The cast expects the Text node to carry a RectTransform. It throws if the node has a
            // plain Transform.
            panel.CanvasRect = (RectTransform)text.transform;
            panel.TextArea_Normal = Node(text, "Normal");
            panel.TextArea_Chapter = Node(text, "Chapter");
            panel.NormalCanvasHeight = 300f;
            panel.ChapterCanvasHeight = 500f;
            panel.CloseButton = Widget<Button>(creator, "Close");
            panel.ClearStepsButton = Widget<HoldButton>(creator, "Clear");
            // The step widget is built under the placeholders, outside this panel.
            panel.StepWidget = StepWidgetTemplate();

            var publish = Widget<Button>(creator, "Publish");
            // Check adds the outline, check icon and label to the publish button before the panel
            // keeps the script.
            panel.PublishButton = Check(publish.gameObject.AddComponent<PresentationPublishButton>(), publish);
            panel.PublishButton.button = publish;
            var controls = Widget<Button>(creator, "EnableControls");
            // Check has filled the script's text member, so its label can be set here. The same
            // applies to the publish button above.
            Check(controls.gameObject.AddComponent<EnableControlsButton>(), controls).text.text = "Controls at the end";

            var sync = Node(creator, "Sync").AddComponent<SyncPresentationButton>();
            // Of the four states, only NotSynced makes the button clickable, only Syncing spins
            // the icon, and only Disconnected greys the text and icon. Members left unset keep
            // their defaults.
            sync.NotSyncedInfo = new SyncInfo { ShowText = "Sync", IsButtonClickable = true };
            sync.SyncingInfo = new SyncInfo { ShowText = "Syncing", RotateIcon = true };
            sync.SyncedInfo = new SyncInfo { ShowText = "Synced" };
            sync.DisconnectedInfo = new SyncInfo { ShowText = "Offline", TextAndIconColor = Color.gray };
            // Icon hands back the image and, through out, its rotator, which starts disabled. Both
            // go to FillReferences with the button and label.
            FillReferences(sync, sync.gameObject.AddComponent<Button>(), Widget<TextMeshProUGUI>(sync.gameObject, "Label"), Icon(sync.gameObject, out var rotator), rotator);
            foreach (var info in new[] { sync.NotSyncedInfo, sync.SyncingInfo, sync.SyncedInfo, sync.DisconnectedInfo })
            {
                // Each state's sprite is named from its ShowText, for example "Syncing" gives
                // SyncingIcon, so this must run after the four states are set.
                info.Icon = (Sprite)Placeholder(typeof(Sprite), info.ShowText + "Icon");
            }

            var refresh = Node(creator, "Refresh").AddComponent<PresentationRefreshButton>();
            refresh.Button = refresh.gameObject.AddComponent<Button>();
            // The out argument writes the rotator straight into the refresh button's RotatorScript
            // field.
            refresh.Icon = Icon(refresh.gameObject, out refresh.RotatorScript);
            refresh.RefreshIcon = (Sprite)Placeholder(typeof(Sprite), "RefreshIcon");
            refresh.BusyIcon = (Sprite)Placeholder(typeof(Sprite), "BusyIcon");
            // The spectator side also gets a FinishPresentationButton, on its own Finish button.
            Widget<Button>(creator, "Finish").gameObject.AddComponent<FinishPresentationButton>();
            return creator;
        }

        /// <summary>The spectator's panels of a step and of a chapter, the overview's button, exit and finish.</summary>
        private static GameObject Spectator(GameObject panels)
        {
            var spectator = Inactive(panels, "Spectator");
            // The button is not kept here. BuildPresentation later finds it by the name Overview
            // to hook up the overview toggle.
            Widget<Button>(spectator, "Overview");
            var step = Node(spectator, "Step").AddComponent<NormalStepPanel>();
            step.NumberText = Widget<TextMeshProUGUI>(step.gameObject, "Number");
            step.TitleText = Widget<TextMeshProUGUI>(step.gameObject, "Title");
            var chapter = Node(spectator, "Chapter").AddComponent<ChapterStepPanel>();
            // Only the chapter panel is set to show chapters, and only it has an image area.
            Set(chapter, "m_showsChapters", true);
            chapter.NumberText = Widget<TextMeshProUGUI>(chapter.gameObject, "Number");
            chapter.TitleText = Widget<TextMeshProUGUI>(chapter.gameObject, "Title");
            chapter.ImageArea = (RectTransform)Node(chapter.gameObject, "ImageArea").transform;
            chapter.ChapterImage = Widget<Image>(chapter.ImageArea.gameObject, "Image");
            Widget<Button>(spectator, "Exit").gameObject.AddComponent<ExitPresentationButton>();
            Widget<Button>(spectator, "Finish").gameObject.AddComponent<FinishPresentationButton>();
            return spectator;
        }

        /// <summary>The overview: a list of the steps that opens over the panels.</summary>
        private static OverviewPanel Overview(GameObject panels)
        {
            var overview = Node(panels, "Overview").AddComponent<OverviewPanel>();
            overview.Panel = Inactive(overview.gameObject, "Panel");
            // The overview's list lives inside its inactive Panel and scrolls vertically.
            var (scroll, steps) = ScrollView(overview.Panel, false);
            overview.StepsScrollRect = scroll;
            overview.StepsParent = steps;

            // A single row template, kept under the placeholders, carries both a step button and a
            // chapter button.
            var widget = Node(s_placeholders, "OverviewStep").AddComponent<OverviewStepWidget>();
            widget.StepButton = OverviewButton<OverviewStepButton>(widget.gameObject, "Step");
            widget.ChapterButton = OverviewButton<OverviewChapterButton>(widget.gameObject, "Chapter");
            widget.ChapterButton.collapseButton = Widget<Button>(widget.ChapterButton.gameObject, "Collapse");
            // The collapse icon is an Image on the collapse button's own object.
            widget.ChapterButton.collapseIcon = widget.ChapterButton.collapseButton.gameObject.AddComponent<Image>();
            overview.OverviewStepWidget = widget;
            return overview;
        }

        /// <summary>A row of the overview: its button, outline, background, title and checkmark.</summary>
        private static T OverviewButton<T>(GameObject widget, string name) where T : OverviewStepButton
        {
            var button = Node(widget, name).AddComponent<T>();
            button.SelectButton = button.gameObject.AddComponent<Button>();
            button.Background = button.gameObject.AddComponent<Image>();
            button.TitleText = Widget<TextMeshProUGUI>(button.gameObject, "Title");
            button.SelectionOutline = Widget<Image>(button.gameObject, "Outline");
            button.CheckmarkIcon = Widget<Image>(button.gameObject, "Done");
            // Normal and Selected differ only in the visible outline.
            button.NormalState = new OverviewStepButton.StepState { selectButtonInteractable = true, colorAlpha = 1f };
            button.SelectedState = new OverviewStepButton.StepState { selectionOutlineVisible = true, selectButtonInteractable = true, colorAlpha = 1f };
            // The disabled state sets only half alpha, so the button is not interactable and its
            // outline stays at the default.
            button.DisabledState = new OverviewStepButton.StepState { colorAlpha = 0.5f };
            return button;
        }

        /// <summary>A step of the presenter's panel, kept as a template the panel copies.</summary>
        private static PresentationStepWidget StepWidgetTemplate()
        {
            var widget = Node(s_placeholders, "Step").AddComponent<PresentationStepWidget>();
            widget.SelectButton = widget.gameObject.AddComponent<Button>();
            widget.TitleText = Widget<TextMeshProUGUI>(widget.gameObject, "Title");
            // The step's selection outline starts hidden.
            widget.SelectionOutline = Inactive(widget.gameObject, "Outline");
            widget.UpdateButton = Widget<Button>(widget.gameObject, "Update");
            widget.DeleteButton = Widget<Button>(widget.gameObject, "Delete");
            return widget;
        }

        /// <summary>A toggle of the role: on for spectator, off for presenter.</summary>
        private static GameObject RoleToggle(GameObject panels, string name)
        {
            var toggle = Inactive(panels, name);
            // The toggle wrapper and the Unity Toggle it is given share the role toggle's object.
            Set(toggle.AddComponent<GenericUnityUIToggleButton>(), "m_toggle", toggle.AddComponent<Toggle>());
            toggle.AddComponent<PresentationStateToggle>();
            return toggle;
        }

        /// <summary>A button's outline, check icon and label, shown while it is on.</summary>
        private static T Check<T>(T script, Button button) where T : MonoBehaviour
        {
            // The same three member names are used for every script passed in,
            // PresentationPublishButton and EnableControlsButton alike. Outline and check start
            // inactive.
            Set(script, "selectionOutline", Inactive(button.gameObject, "Outline"));
            Set(script, "CheckIcon", Inactive(button.gameObject, "Check"));
            Set(script, "text", Widget<TextMeshProUGUI>(button.gameObject, "Label"));
            return script;
        }

        /// <summary>An icon that spins while its rotator is on.</summary>
        private static Image Icon(GameObject parent, out Rotator rotator)
        {
            var icon = Widget<Image>(parent, "Icon");
            rotator = icon.gameObject.AddComponent<Rotator>();
            // The rotator starts disabled, so the icon stays still until the owning button turns
            // it on.
            rotator.enabled = false;
            return icon;
        }

        private static (ScrollRect, Transform) ScrollView(GameObject parent, bool horizontal)
        {
            var scroll = Widget<ScrollRect>(parent, "Steps");
            scroll.content = (RectTransform)Node(scroll.gameObject, "Content").transform;
            // Scrolling goes one way only: horizontal when asked, vertical otherwise.
            scroll.horizontal = horizontal;
            scroll.vertical = !horizontal;
            return (scroll, scroll.content);
        }

        private static GameObject Inactive(GameObject parent, string name)
        {
            var go = Node(parent, name);
            // Every node built this way starts inactive. Panels, toggles, outlines and checks
            // depend on this.
            go.SetActive(false);
            return go;
        }
    }
}
