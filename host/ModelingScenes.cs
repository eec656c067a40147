// The room's modelling panel, as its prefab holds it: a menu panel whose content has tabs with a
// panel for each kind of modelled item (wells, horizons, faults, anti-collision planes, geo targets),
// the DLS log button, the delete toggle, undo and redo, and a modelling menu with a delete button; and the
// hand menu's button that opens it, shown only where the licence allows.
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Platform.AR.UIControl;
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZ.Systems.Tooltip;
using Talneto.BaselineZHead.Systems.Modeling;
using Talneto.BaselineZHead.Systems.Modeling.ModelingMenu;
using Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling;
using Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts;
using Talneto.BaselineZPlatform.Systems.Modeling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        private static void ModelingToolsButton(HandMenuButtonCollection collection)
        {
            Set(HandButton<ModelingToolsButton>(collection, "Modeling"), "m_menuPanelType", MenuPanelType.ModelingPanel);
        }

        private static void BuildModelingPanel()
        {
            var root = new GameObject("ModelingPanel");
            var content = Node(root, "Content");
            content.SetActive(false);
            var menuPanel = root.AddComponent<MenuPanel>();
            Set(menuPanel, "m_menuPanelType", MenuPanelType.ModelingPanel);
            Set(menuPanel, "m_content", content);
            content.AddComponent<ModelingPanel>();

            var wells = Category<ModelPanelWells>(content, "Wells");
            Set(wells, "m_methodDropdown", Dropdown(wells.gameObject, "Method"));
            Set(wells, "m_calculationMethods", new List<WellBoreCalculationMethods>
            {
                Method("Minimum curvature", TRAJECTORY_ALGORITHM.MINIMUM_CURVATURE, true),
                Method("Balanced tangential", TRAJECTORY_ALGORITHM.BALANCED_TANGENTIAL),
                Method("Average angle", TRAJECTORY_ALGORITHM.AVERAGE_ANGLE),
                Method("Tangential", TRAJECTORY_ALGORITHM.TANGENTIAL)
            });
            Set(wells, "m_selectParentWell", Widget<Button>(wells.gameObject, "ParentWell"));
            foreach (var surfaces in new MonoBehaviour[] { Category<ModelPanelHorizons>(content, "Horizons"), Category<ModelPanelFaults>(content, "Faults") })
            {
                Set(surfaces, "m_addMorePointsToggle", ToggleButton(Node(surfaces.gameObject, "AddPoints")));
            }
            var plane = Category<ModelPanelAntiCollisionPlane>(content, "AntiCollisionPlane");
            Set(plane, "m_wellBore1Name", Widget<TextMeshProUGUI>(plane.gameObject, "WellBore1"));
            Set(plane, "m_wellBore2Name", Widget<TextMeshProUGUI>(plane.gameObject, "WellBore2"));

            var geoTargets = Category<ModelPanelGeoTarget>(content, "GeoTargets");
            Set(geoTargets, "m_shapeDropdown", Dropdown(geoTargets.gameObject, "Shape"));
            Set(geoTargets, "m_shapeProviders", new List<GeoTargetShapeProviderBase>
            {
                Shape<GeoTargetPointMenu>(geoTargets, "Point"),
                Shape<GeoTargetRectangularMenu>(geoTargets, "Rectangular", "m_halfLength", "m_halfWidth", "m_thickness", "m_dipAngle", "m_azimuth"),
                Shape<GeoTargetCircularMenu>(geoTargets, "Circular", "m_radius", "m_thickness", "m_dipAngle"),
                Shape<GeoTargetEllipticalMenu>(geoTargets, "Elliptical", "m_semiMajor", "m_semiMinor", "m_thickness", "m_dipAngle", "m_azimuth")
            });

            var kinds = new MonoBehaviour[] { wells, content.GetComponentInChildren<ModelPanelHorizons>(true), content.GetComponentInChildren<ModelPanelFaults>(true), plane, geoTargets };
            var tabs = Node(content, "Tabs").AddComponent<ARTabHelper>();
            Set(tabs, "m_buttons", kinds.Select(kind => Widget<Button>(tabs.gameObject, kind.name)).ToArray());
            Set(tabs, "m_panels", kinds.Select(kind => kind.gameObject).ToArray());

            var logs = Node(content, "Logs");
            Set(logs.AddComponent<ModelPanelLogs>(), "m_dlsLogButton", Widget<Button>(logs, "DLS"));
            var delete = Node(content, "Delete");
            FillReferences(delete.AddComponent<DeleteItemsToggle>(), ToggleButton(delete));
            var undo = Node(content, "Undo");
            Set(undo.AddComponent<UndoButton>(), "m_undoButton", undo.AddComponent<Button>());
            var redo = Node(content, "Redo");
            Set(redo.AddComponent<RedoButton>(), "m_redoButton", redo.AddComponent<Button>());

            var actions = Node(content, "Actions");
            var button = Node(actions, "Delete").AddComponent<ModelingButton>();
            var tooltip = Widget<Tooltip>(button.gameObject, "Tooltip");
            Set(tooltip, "m_text", tooltip.gameObject.AddComponent<TextMeshProUGUI>());
            FillReferences(button, button.gameObject.AddComponent<Button>(), tooltip, Widget<Image>(button.gameObject, "Icon"));
            var info = new ModelingInfo();
            Set(info, "m_tooltip", "Delete the selected item");
            var entry = new ModelingContextMenu.Entry { Button = button, Info = info, Action = actions.AddComponent<DeleteAction>() };
            Set(actions.AddComponent<ModelingContextMenu>(), "m_entries", new List<ModelingContextMenu.Entry> { entry });
        }

        /// <summary>
        /// A kind's panel: the dropdown of its modelled items, the edit and create tabs with their
        /// settings, and the create toggle.
        /// </summary>
        private static T Category<T>(GameObject content, string name) where T : MonoBehaviour
        {
            var go = Node(content, name);
            var panel = go.AddComponent<T>();
            Set(panel, "m_dropdown", Dropdown(go, "Items"));
            Set(panel, "m_editItemTabToggle", ToggleButton(Node(go, "EditTab")));
            Set(panel, "m_createItemTabToggle", ToggleButton(Node(go, "CreateTab")));
            Set(panel, "m_editSpecificSettings", Node(go, "Edit"));
            var create = Node(go, "Create");
            Set(panel, "m_createSpecificSettings", create);
            Set(panel, "m_toggleButtonHelper", ToggleButton(Node(create, "New")));
            FillReferences(panel);
            return panel;
        }

        private static TMP_Dropdown Dropdown(GameObject parent, string name)
        {
            var dropdown = Widget<TMP_Dropdown>(parent, name);
            dropdown.captionText = Widget<TextMeshProUGUI>(dropdown.gameObject, "Caption");
            return dropdown;
        }

        private static WellBoreCalculationMethods Method(string name, TRAJECTORY_ALGORITHM algorithm, bool isDefault = false)
        {
            var method = new WellBoreCalculationMethods();
            Set(method, "m_name", name);
            Set(method, "m_trajectoryAlgorithm", algorithm);
            Set(method, "m_default", isDefault);
            return method;
        }

        /// <summary>A geo target shape's menu with an input field for each of its sizes.</summary>
        private static GeoTargetShapeProviderBase Shape<T>(MonoBehaviour panel, string name, params string[] fields) where T : GeoTargetShapeProviderBase
        {
            var menu = Node(panel.gameObject, name).AddComponent<T>();
            foreach (var field in fields)
            {
                var input = Widget<TMP_InputField>(menu.gameObject, field.Substring(2, 1).ToUpperInvariant() + field.Substring(3));
                Set(input.gameObject.AddComponent<ModelingInputField>(), "m_inputField", input);
                Set(menu, field, input.GetComponent<ModelingInputField>());
            }
            return menu;
        }
    }
}
