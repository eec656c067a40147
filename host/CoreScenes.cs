// The well cores' prefabs as the settings assets hold them (a core's label, a group of labels, the
// core pop-up and the object that shows a whole-core photograph on it), and the HEAD room's probe
// tooltip and hand pointers, as the room scene holds them.
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Configurations;
using Talneto.BaselineZ.Geology.Unity.Viewer.Label;
using Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels.Textures;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.UIControl.PopUpPanels;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Systems.Probe;
using Talneto.BaselineZ.Systems.Tooltip;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The prefabs of a core's label and of a group of labels.</summary>
        private static GeologyLoadConfiguration GeologyConfiguration()
        {
            var configuration = ScriptableObject.CreateInstance<GeologyLoadConfiguration>();
            configuration.WellCoreLabelPrefab = CoreLabelTemplate();
            configuration.WellCoreLabelCollectionPrefab = LabelCollectionTemplate();
            return configuration;
        }

        /// <summary>The app's settings assets with the asset references of the core pop-up.</summary>
        private static ApplicationScriptables WithCoreAssets(ApplicationScriptables scriptables)
        {
            var assets = ScriptableObject.CreateInstance<AssetReferencesScriptable>();
            var popUp = Node(s_placeholders, "PopUpWellCore").AddComponent<BasePopUpHelper>();
            popUp.Title = Widget<TextMeshProUGUI>(popUp.gameObject, "Title");
            assets.PopUpWellCorePrefab = popUp.gameObject;
            assets.PopUpWellCoreAssets.Add(new WellCorePopUpAsset { WellCoreImageFormat = "Core", PopUpWellCoreAsset = WholeCoreTemplate() });
            scriptables.scriptableObjects = scriptables.scriptableObjects.Append(assets).ToArray();
            return scriptables;
        }

        /// <summary>
        /// A core's label, 4 cm high: its header with the name and depths, and the info panel beside
        /// it whose button opens the core's pop-up.
        /// </summary>
        private static GameObject CoreLabelTemplate()
        {
            var label = Node(s_placeholders, "WellCoreLabel").AddComponent<WellCoreLabelHelper>();
            ((RectTransform)label.transform).sizeDelta = new Vector2(200f, 40f);
            label.transform.localScale = Vector3.one * 0.001f;
            label.HeaderText = Widget<TextMeshProUGUI>(label.gameObject, "Header");
            label.SubHeaderText = Widget<TextMeshProUGUI>(label.gameObject, "SubHeader");
            label.PopUpSpawnLocation = Node(label.gameObject, "PopUpSpawn").transform;
            var info = Node(label.gameObject, "Info").AddComponent<WellCoreLabelInfoHelper>();
            ((RectTransform)info.transform).sizeDelta = new Vector2(200f, 40f);
            info.transform.localPosition = new Vector3(250f, 0f, 0f);
            label.LabelInfo = info;
            info.m_wellCoreLabelHelper = label;
            info.DefaultPos = Node(label.gameObject, "DefaultPos");
            info.LabelPos = Node(info.gameObject, "LabelPos");
            info.Line = Node(info.gameObject, "Line").AddComponent<LineRenderer>();
            Set(info, "m_originalParent", label.transform);
            Set(info, "m_toggle", ToggleButton(Node(info.gameObject, "Button")));
            Set(info, "m_popUpSpawnLocation", label.PopUpSpawnLocation);
            return label.gameObject;
        }

        /// <summary>A group of labels: its button, synced between users, with the counter, and the labels' place.</summary>
        private static GameObject LabelCollectionTemplate()
        {
            var collection = Node(s_placeholders, "WellCoreLabelCollection").AddComponent<WellCoreLabelCollectionHelper>();
            var button = Node(collection.gameObject, "Button");
            collection.SquareButtonARHololensHelper = button.AddComponent<SquareButtonARHololensHelper>();
            collection.SquareButtonARHololensHelper.SyncButton = true;
            Set(collection.SquareButtonARHololensHelper, "m_toggleButtonHelper", ToggleButton(button));
            collection.CounterText = Widget<TextMeshProUGUI>(button, "Counter");
            Set(collection, "m_parent", Node(collection.gameObject, "Labels").transform);
            return collection.gameObject;
        }

        /// <summary>A whole-core photograph on the pop-up: its text and the spinning core that carries the texture.</summary>
        private static GameObject WholeCoreTemplate()
        {
            var helper = Node(s_placeholders, "WholeCore").AddComponent<WellCoreTextureCoreHelper>();
            helper.Rotate = true;
            Set(helper, "m_text", Widget<TextMeshProUGUI>(helper.gameObject, "Text"));
            helper.CoreParent = Node(helper.gameObject, "Core").transform;
            helper.TextureGO = Node(helper.CoreParent.gameObject, "Texture");
            helper.MeshRenderer = helper.TextureGO.AddComponent<MeshRenderer>();
            return helper.gameObject;
        }

        /// <summary>
        /// The room's probe tooltip, with its unpin button, and a pointer for each hand, held where
        /// the controllers are.
        /// </summary>
        private static void BuildProbe()
        {
            var probe = new GameObject("PointerProbe");
            var tooltip = Node(probe, "Tooltip").AddComponent<TooltipWithInfoFields>();
            tooltip.gameObject.SetActive(false);
            Set(tooltip, "m_title", Widget<TextMeshProUGUI>(tooltip.gameObject, "Title"));
            Set(tooltip, "m_fields", Widget<TextMeshProUGUI>(tooltip.gameObject, "Fields"));
            Set(tooltip, "m_canvasGroup", tooltip.gameObject.AddComponent<CanvasGroup>());
            var fixedScale = probe.AddComponent<FixedScale>();
            fixedScale.enabled = false;
            FillReferences(probe.AddComponent<ProbeOnPointerPinnable>(), tooltip, Widget<Button>(probe, "Unpin"), fixedScale);

            foreach (var hand in new[] { BaselineZHandedness.Left, BaselineZHandedness.Right })
            {
                var pointer = new GameObject(hand + "Pointer").AddComponent<HandPointer>();
                pointer.transform.position = new Vector3(hand == BaselineZHandedness.Left ? -0.2f : 0.2f, 1.1f, 0.3f);
                Set(pointer, "m_handedness", hand);
            }
        }
    }
}
