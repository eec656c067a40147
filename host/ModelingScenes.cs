// The room's modelling panel, as its prefab holds it: a menu panel whose content has tabs with a
// panel for each kind of modelled item, the DLS log button, the delete toggle, undo and redo, and a
// modelling menu with a delete button; and the hand menu's button that opens it.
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
            // The button is given the same MenuPanelType.ModelingPanel value that
            // BuildModelingPanel gives its MenuPanel.
            Set(HandButton<ModelingToolsButton>(collection, "Modeling"), "m_menuPanelType", MenuPanelType.ModelingPanel);
        }

        private static void BuildModelingPanel()
        {
            var root = new GameObject("ModelingPanel");
            var content = Node(root, "Content");
            // The content starts inactive. The MenuPanel on the root is given this content node,
            // not the root.
            content.SetActive(false);
            FillReferences(root.AddComponent<MenuPanel>(), content);
            // This fetches the MenuPanel added on the line above, so its panel type can be set
            // after FillReferences.
            Set(root.GetComponent<MenuPanel>(), "m_menuPanelType", MenuPanelType.ModelingPanel);
            content.AddComponent<ModelingPanel>();

            var wells = Category<ModelPanelWells>(content, "Wells");
            Set(wells, "m_methodDropdown", Dropdown(wells.gameObject, "Method"));
            // One calculation method for each TRAJECTORY_ALGORITHM value, in Enum.GetValues order
            // (ascending underlying value). Method names each one and marks only MINIMUM_CURVATURE
            // as the default.
            Set(wells, "m_calculationMethods", System.Enum.GetValues(typeof(TRAJECTORY_ALGORITHM)).Cast<TRAJECTORY_ALGORITHM>().Select(Method).ToList());
            var horizons = Category<ModelPanelHorizons>(content, "Horizons");
            var faults = Category<ModelPanelFaults>(content, "Faults");
            // Horizons and faults get the same extra AddPoints toggle. The array is typed
            // MonoBehaviour so that both panel types pass through one loop.
            foreach (MonoBehaviour surfaces in new MonoBehaviour[] { horizons, faults })
            {
                Set(surfaces, "m_addMorePointsToggle", ToggleButton(Node(surfaces.gameObject, "AddPoints")));
            }
            var plane = Category<ModelPanelAntiCollisionPlane>(content, "AntiCollisionPlane");
            // The anti-collision plane shows the names of two well bores in separate texts.
            Set(plane, "m_wellBore1Name", Widget<TextMeshProUGUI>(plane.gameObject, "WellBore1"));
            Set(plane, "m_wellBore2Name", Widget<TextMeshProUGUI>(plane.gameObject, "WellBore2"));
            var geoTargets = Category<ModelPanelGeoTarget>(content, "GeoTargets");
            Set(geoTargets, "m_shapeDropdown", Dropdown(geoTargets.gameObject, "Shape"));
            // Shapes are listed in the order Point, Rectangular, Circular, Elliptical. Point has
            // no sizes, so its menu gets no input fields.
            Set(geoTargets, "m_shapeProviders", new List<GeoTargetShapeProviderBase>
            {
                Shape<GeoTargetPointMenu>(geoTargets, "Point"),
                Shape<GeoTargetRectangularMenu>(geoTargets, "Rectangular", "HalfLength", "HalfWidth", "Thickness", "DipAngle", "Azimuth"),
                Shape<GeoTargetCircularMenu>(geoTargets, "Circular", "Radius", "Thickness", "DipAngle"),
                Shape<GeoTargetEllipticalMenu>(geoTargets, "Elliptical", "SemiMajor", "SemiMinor", "Thickness", "DipAngle", "Azimuth")
            });
            // This array sets the tab order. The buttons and the panels are both built from it, so
            // button i and panel i always belong to the same kind.
            var kinds = new MonoBehaviour[] { wells, horizons, faults, plane, geoTargets };
            var tabs = Node(content, "Tabs").AddComponent<ARTabHelper>();
            // Each tab button is named after its panel's GameObject name, for example Wells,
            // because MonoBehaviour.name returns the object's name.
            Set(tabs, "m_buttons", kinds.Select(kind => Widget<Button>(tabs.gameObject, kind.name)).ToArray());
            Set(tabs, "m_panels", kinds.Select(kind => kind.gameObject).ToArray());

            var logs = Node(content, "Logs");
            FillReferences(logs.AddComponent<ModelPanelLogs>(), Widget<Button>(logs, "DLS"));
            var delete = Node(content, "Delete");
            // Delete is a toggle built by ToggleButton, while undo and redo below get a plain
            // Button on their own node.
            FillReferences(delete.AddComponent<DeleteItemsToggle>(), ToggleButton(delete));
            var undo = Node(content, "Undo");
            FillReferences(undo.AddComponent<UndoButton>(), undo.AddComponent<Button>());
            var redo = Node(content, "Redo");
            FillReferences(redo.AddComponent<RedoButton>(), redo.AddComponent<Button>());

            var actions = Node(content, "Actions");
            // The context menu's single button is named Delete, like the toggle above, but sits
            // under Actions, so the two nodes do not share a parent.
            var button = Node(actions, "Delete").AddComponent<ModelingButton>();
            var tooltip = Widget<Tooltip>(button.gameObject, "Tooltip");
            // The tooltip's text component goes on the tooltip's own object.
            FillReferences(tooltip, tooltip.gameObject.AddComponent<TextMeshProUGUI>());
            FillReferences(button, button.gameObject.AddComponent<Button>(), tooltip, Widget<Image>(button.gameObject, "Icon"));
            var info = new ModelingInfo();
            Set(info, "m_tooltip", "Delete the selected item");
            // The entry ties the Delete button, its tooltip text and a DeleteAction on the Actions
            // node together. The context menu receives a list holding only this entry.
            var entry = new ModelingContextMenu.Entry { Button = button, Info = info, Action = actions.AddComponent<DeleteAction>() };
            Set(actions.AddComponent<ModelingContextMenu>(), "m_entries", new List<ModelingContextMenu.Entry> { entry });
        }

        /// <summary>A kind's panel: the dropdown of its items, the edit and create tabs, the create toggle.</summary>
        private static T Category<T>(GameObject content, string name) where T : MonoBehaviour
        {
            var panel = Node(content, name).AddComponent<T>();
            Set(panel, "m_dropdown", Dropdown(panel.gameObject, "Items"));
            Set(panel, "m_editItemTabToggle", ToggleButton(Node(panel.gameObject, "EditTab")));
            Set(panel, "m_createItemTabToggle", ToggleButton(Node(panel.gameObject, "CreateTab")));
            Set(panel, "m_editSpecificSettings", Node(panel.gameObject, "Edit"));
            Set(panel, "m_createSpecificSettings", Node(panel.gameObject, "Create"));
            // This relies on the Create node added just above being a child of the panel named
            // "Create". If it were not, Find would return null and reading .gameObject would
            // throw.
            Set(panel, "m_toggleButtonHelper", ToggleButton(Node(panel.transform.Find("Create").gameObject, "New")));
            FillReferences(panel);
            return panel;
        }

        private static TMP_Dropdown Dropdown(GameObject parent, string name)
        {
            var dropdown = Widget<TMP_Dropdown>(parent, name);
            // Every dropdown here gets a child text named Caption as its caption: an item list,
            // the wells' method and the geo target shape.
            dropdown.captionText = Widget<TextMeshProUGUI>(dropdown.gameObject, "Caption");
            return dropdown;
        }

        /// <summary>A calculation method named after its algorithm ("Minimum curvature"), the first the default.</summary>
        private static WellBoreCalculationMethods Method(TRAJECTORY_ALGORITHM algorithm)
        {
            var method = new WellBoreCalculationMethods();
            // The enum name has all underscores replaced and is lower-cased. For example,
            // MINIMUM_CURVATURE becomes "minimum curvature".
            var name = algorithm.ToString().Replace('_', ' ').ToLowerInvariant();
            // Only the first letter is raised again, so the example ends as "Minimum curvature".
            Set(method, "m_name", char.ToUpperInvariant(name[0]) + name.Substring(1));
            Set(method, "m_trajectoryAlgorithm", algorithm);
            Set(method, "m_default", algorithm == TRAJECTORY_ALGORITHM.MINIMUM_CURVATURE);
            return method;
        }

        /// <summary>A geo target shape's menu with an input field for each of its sizes.</summary>
        private static GeoTargetShapeProviderBase Shape<T>(MonoBehaviour panel, string name, params string[] sizes) where T : GeoTargetShapeProviderBase
        {
            // The menu node is named after the shape, for example Rectangular, under the geo
            // target panel.
            var menu = Node(panel.gameObject, name).AddComponent<T>();
            foreach (var size in sizes)
            {
                // Each size names both its input field and the menu member it fills, with the
                // first letter lowered after m_. For example, HalfLength gives a field named
                // HalfLength into m_halfLength. An empty size string would throw at size[0].
                Set(menu, "m_" + char.ToLowerInvariant(size[0]) + size.Substring(1), ModelingField(Widget<TMP_InputField>(menu.gameObject, size)));
            }
            return menu;
        }
    }
}
