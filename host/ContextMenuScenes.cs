// The context menus of geology items as their prefab files hold them: the menu of any geology item and
// the 3D grid's, which adds the slice toggle and slider, the filtering menu and the time-step toggle.
// Also the time-step animation tool's object.
using Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.UIControl.CanvasUtils;
using Talneto.BaselineZ.Systems.ContextMenus;
using Talneto.BaselineZHead.Systems.ContextMenus;
using Talneto.BaselineZHead.Systems.UIAura.Scripts;
using Talneto.BaselineZPlatform.Systems.ContextMenus.MenuScripts;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The menus the asset names for geology items and for 3D grids.</summary>
        private static void ContextMenus(ContextMenuHeadPrefabs prefabs)
        {
            // The plain item menu is stored as it comes from GeoModelMenu, while the grid menu is
            // built from the same base and then gains the slice, filter and time-step controls, so
            // those extra children exist only under the grid's own root.
            prefabs.GeoModelBasicPrefab = GeoModelMenu<ContextMenuHead_GeoModelItem>("GeoModelItemMenu");
            var grid = GeoModelMenu<ContextMenuHead_Grid3D>("Grid3DMenu");
            MenuToggle<Grid3DSliceVisibilityToggle>(grid, "HideMesh");
            // The Grid3DSliceSlider script and the UI Slider sit on the same "Slice" object; the
            // script gets that Slider as m_slider, and the menu reaches the script through
            // SliceSlider.
            var sliceSlider = Node(grid.gameObject, "Slice").AddComponent<Grid3DSliceSlider>();
            Set(sliceSlider, "m_slider", sliceSlider.gameObject.AddComponent<Slider>());
            grid.SliceSlider = sliceSlider;

            // The property list, divider, class list, enable toggle, apply button and loading icon
            // are all created as children of this FilterMenu node.
            var filterMenu = Node(grid.gameObject, "FilterMenu").AddComponent<Grid3DFilteringMenu>();
            var menu = filterMenu.gameObject;
            Set(filterMenu, "m_propertyList", Node(menu, "Properties").transform);
            Set(filterMenu, "m_divider", Node(menu, "Divider"));
            Set(filterMenu, "m_classesList", Node(menu, "Classes").transform);
            Set(filterMenu, "m_enableFilterToggle", ToggleButton(Node(menu, "Enable")));
            Set(filterMenu, "m_applyFilterBuytton", Widget<Button>(menu, "Apply"));
            // The loading icon is switched off before it is handed over, so the menu starts with
            // it hidden.
            var loading = Node(menu, "Loading");
            loading.SetActive(false);
            Set(filterMenu, "m_loadingIcon", loading);
            // The property and class row templates go under s_placeholders rather than under the
            // menu, as the info rows and list items do in GeoModelMenu; the filtering menu
            // receives them as m_gridFilterPropertyItem and m_gridFilterPropertyClassItem.
            var property = Node(s_placeholders, "FilterProperty").AddComponent<GridFilterPropertyItem>();
            Set(property, "m_nameText", Widget<TextMeshProUGUI>(property.gameObject, "Name"));
            Set(property, "m_filterToggle", ToggleButton(Node(property.gameObject, "Filter")));
            Set(property, "m_settingsToggle", ToggleButton(Node(property.gameObject, "Classes")));
            Set(filterMenu, "m_gridFilterPropertyItem", property);
            var propertyClass = Node(s_placeholders, "FilterClass").AddComponent<GridFilterPropertyClassItem>();
            // For a class row, the row's own object carries the toggle button, while the name,
            // saved mark and separator are its child nodes.
            Set(propertyClass, "m_classToggle", ToggleButton(propertyClass.gameObject));
            Set(propertyClass, "m_nameText", Widget<TextMeshProUGUI>(propertyClass.gameObject, "Name"));
            Set(propertyClass, "m_savedMark", Node(propertyClass.gameObject, "Saved"));
            Set(propertyClass, "m_separator", Node(propertyClass.gameObject, "Separator"));
            Set(filterMenu, "m_gridFilterPropertyClassItem", propertyClass);
            // This step needs filterMenu to be fully built first. The Filter toggle gets that
            // menu, a CanvasGroup added to the menu's object, and its own object as m_parent.
            var filter = MenuToggle<Grid3DFilteringButton>(grid, "Filter");
            Set(filter, "m_filteringMenu", filterMenu);
            Set(filter, "m_canvasGroup", menu.AddComponent<CanvasGroup>());
            Set(filter, "m_parent", filter.gameObject);

            MenuToggle<TimeStepAnimationToolToggle>(grid, "TimeSteps");
            // The grid menu is stored only after all its controls are attached.
            prefabs.Grid3DPrefab = grid;
            Windows(prefabs);
        }

        /// <summary>A menu kept as a prefab: on the aura, titled, with its close button.</summary>
        private static T Menu<T>(string name) where T : ContextMenuHead
        {
            // Every menu root is created under s_placeholders, with Title and Close children; the
            // aura connection and CanvasGroup go on the same root.
            var root = Node(s_placeholders, name);
            var menu = root.AddComponent<T>();
            Set(menu, "m_selectionNameText", Widget<TextMeshProUGUI>(root, "Title"));
            Set(menu, "m_closeButton", Widget<Button>(root, "Close"));
            FillReferences(menu, root.AddComponent<UIAuraMenuConnection>(), root.AddComponent<CanvasGroup>());
            return menu;
        }

        /// <summary>
        /// A geology item's menu, kept as a prefab: on the aura, titled, with its close button, toggles,
        /// info panel and well animation bar.
        /// </summary>
        private static T GeoModelMenu<T>(string name) where T : ContextMenuHead_GeoModelItem
        {
            // Because Menu<T> has already made the "Title" child, transform.Find can get it here.
            // It is held for the well animation bar, which is filled at the end.
            var menu = Menu<T>(name);
            var root = menu.gameObject;
            var title = root.transform.Find("Title");
            Set(root.AddComponent<GeoModelItemInfo>(), "m_contextMenu", menu);

            // Hide and Transparent are plain toggles, while Property, Logs and WellLogs also get a
            // selection list through ListToggle.
            MenuToggle<GeoModelItemVisibilityToggle>(menu, "Hide");
            MenuToggle<GeoModelItemTransparencyToggle>(menu, "Transparent");
            ListToggle<GeoModelItemPropertyToggle>(menu, "Property");
            ListToggle<GeoModelWellBoreLogToggle>(menu, "Logs");
            ListToggle<GeoModelLogLogToggle>(menu, "WellLogs");

            var infoPanel = Node(root, "InfoPanel").AddComponent<ContextMenuInfoPanel>();
            Set(infoPanel, "m_textParent", Node(infoPanel.gameObject, "Rows").transform);
            // The info row template is a TextWithColon on a placeholder node, with its own
            // TextMeshProUGUI added as m_text; the panel receives it as m_textPrefab and places
            // rows under its "Rows" child.
            var row = Widget<TextWithColon>(s_placeholders, "InfoRow");
            Set(row, "m_text", row.gameObject.AddComponent<TextMeshProUGUI>());
            Set(infoPanel, "m_textPrefab", row);
            Set(infoPanel, "m_panelCanvasGroup", infoPanel.gameObject.AddComponent<CanvasGroup>());
            // The Info toggle is created after the panel, so it can be given the panel as
            // m_infoPanel.
            Set(MenuToggle<InfoToggle>(menu, "Info"), "m_infoPanel", infoPanel);

            var bar = Node(root, "WellAnimation").AddComponent<WellAnimationControlBar>();
            var depth = Widget<Slider>(bar.gameObject, "Depth");
            // The Depth slider gets a CanvasSliderHelper next to it and goes to FillReferences
            // together with the menu, the title and the Play and Value widgets.
            depth.gameObject.AddComponent<CanvasSliderHelper>();
            Set(bar, "m_clippingSphereButton", ToggleButton(Node(bar.gameObject, "ClippingSphere")));
            Set(bar, "m_speedSlider", Widget<Slider>(bar.gameObject, "Speed"));
            FillReferences(bar, menu, depth, title, ToggleButton(Node(bar.gameObject, "Play")), Widget<TextMeshProUGUI>(bar.gameObject, "Value"));
            return menu;
        }

        /// <summary>A toggle button of the menu, with the script T that decides what it does.</summary>
        private static T MenuToggle<T>(ContextMenuBase menu, string name) where T : MonoBehaviour
        {
            var go = Node(menu.gameObject, name);
            // T and its toggle button share the node named after the control, and the script's
            // m_contextMenu points back to the menu that owns it.
            var toggle = go.AddComponent<T>();
            Set(toggle, "m_contextMenu", menu);
            Set(toggle, "m_toggleButton", ToggleButton(go));
            return toggle;
        }

        /// <summary>A menu toggle with a list to pick from, hidden until its Expand button shows it.</summary>
        private static void ListToggle<T>(ContextMenuBase menu, string name) where T : MonoBehaviour
        {
            var toggle = MenuToggle<T>(menu, name);
            var list = Node(toggle.gameObject, "List");
            // The list starts inactive; the Expand button, whose m_panel is this list, is what
            // shows it.
            list.SetActive(false);
            var panel = list.AddComponent<ItemSelectionPanel>();
            // List items come from a single ToggleButton template under s_placeholders, with a
            // "Label" text child. The ItemSelectionPanel gets it as m_itemPrefab and the list's
            // transform as m_itemParent.
            var item = ToggleButton(Node(s_placeholders, "ListItem"));
            Widget<TextMeshProUGUI>(item.gameObject, "Label");
            Set(panel, "m_itemPrefab", item);
            Set(panel, "m_itemParent", list.transform);
            var expand = Widget<ExpandPanelButton>(toggle.gameObject, "Expand");
            // The Button is added on the Expand object itself and handed to ExpandPanelButton as
            // m_button.
            Set(expand, "m_button", expand.gameObject.AddComponent<Button>());
            Set(expand, "m_panel", list);
            Set(toggle, "m_propertySelectionPanel", panel);
            Set(toggle, "m_expandPanelButton", expand);
        }

        /// <summary>The time-step animation tool's object, off at the start.</summary>
        private static void TimeStepTool(TimeStepAnimationTool tool)
        {
            // The tool's object is a child of the tool, inactive from the start, and is given to
            // the tool as m_tool.
            var go = Node(tool.gameObject, "TimeStepAnimation");
            go.SetActive(false);
            Set(tool, "m_tool", go);
        }
    }
}
