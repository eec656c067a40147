/*
 * Drives the shared-room viewer through its item context menus with Delta Basin open. Each test
 * signs in, opens the project, clicks an item in the 3D space and then clicks menu entries by
 * scene path. Commands go to App.Run as text. Results are read back from GameObjects found by
 * path, from their renderers and text components, and from view models looked up by item id
 * through the project service. All paths are built from the constant prefixes below, so renaming a
 * prefab or hierarchy node breaks every path built on it.
 */
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class ContextMenuTests
    {
        /// <summary>
        /// Scene path of the Delta Basin project in the shared room; appending an item name reaches
        /// that item, for example Space + "DB-1" for the well.
        /// </summary>
        private const string Space = "SharedViewer/SharedProject/Space3D/Delta Basin/";
        /// <summary>
        /// Item is the menu spawned for wells and log sets, and Grid is the one spawned for 3D
        /// grids; both are prefab clones under the aura's Menus root.
        /// </summary>
        private const string Item = "UIAura/Menus/GeoModelItemMenu(Clone)/";
        private const string Grid = "UIAura/Menus/Grid3DMenu(Clone)/";
        /// <summary>
        /// Filter is nested inside the grid menu, so it is only found after the grid menu's Filter
        /// entry has been clicked.
        /// </summary>
        private const string Filter = Grid + "FilterMenu/";

        /// <summary>In the room with Delta Basin open, selects the item at the path and waits for its menu.</summary>
        private static void Select(string item, string menu = Item)
        {
            App.SignIn();
            // Opening and clicking go in one Run so they happen in order. The default menu is
            // Item, so grid tests must pass Grid or the title lookup searches the wrong menu.
            App.Run("open Delta Basin", "click " + Space + item);
            Assert.NotNull(App.Until(menu + "Title"));
        }

        /// <summary>
        /// Finds the view model by item id in the open project and casts it; a wrong T throws
        /// InvalidCastException.
        /// </summary>
        private static T ViewModel<T>(string id) => (T)App.Get<IProjectService>().ProjectViewModel.GetViewModel(id);

        /// <summary>
        /// Collects the text of every TMP_Text under the path in hierarchy order, so list asserts
        /// also fix the order of entries; a path that is not found throws, because GameObject.Find
        /// returns null.
        /// </summary>
        private static string[] Texts(string path) => GameObject.Find(path).GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();

        private static bool Shown(string path) => GameObject.Find(path) != null;

        /// <summary>
        /// Prefixes each path with "click" and sends all of them in one Run, in the order given.
        /// </summary>
        private static void Click(params string[] paths) => App.Run(paths.Select(path => "click " + path).ToArray());

        [Fact]
        public void Selecting_OpensTheItemsMenuOnTheAura_AndSelectingItAgainClosesIt()
        {
            Select("DB-1");
            // The title joins the item's kind and its name.
            Assert.Equal("WellBore - DB-1", GameObject.Find(Item + "Title").GetComponent<TMP_Text>().text);
            // A well's menu has no Property entry; the grid test below uses one.
            Assert.False(Shown(Item + "Property"));
            // Clicking the selected well again deselects it; the half-second wait lets the menu
            // close before the check.
            App.Run("click " + Space + "DB-1", "wait 0.5");
            Assert.False(Shown("UIAura/Menus/GeoModelItemMenu(Clone)"));
        }

        [Fact]
        public void ItemsMenu_ClosesWhenItsProjectCloses()
        {
            Select("DB-1");
            // Opening another project closes Delta Basin, and the item menu closes with it.
            App.Run("open North Field", "wait 0.5");
            Assert.False(Shown("UIAura/Menus/GeoModelItemMenu(Clone)"));
        }

        [Fact]
        public void VisibilityAndTransparency_ChangeTheViewModel_AndTheObjectFollows()
        {
            Select("DB-1");
            var well = GameObject.Find(Space + "DB-1");
            Click(Item + "Transparent");
            Assert.True(ViewModel<WellBoreViewModel>("db-w1").Transparent);
            // Transparent mode is stored on the view model and sets the well's material alpha to
            // 0.5.
            Assert.Equal(0.5f, well.GetComponent<Renderer>().material.color.a);
            Click(Item + "Hide");
            Assert.False(well.activeSelf);
            // Hide deactivates the well's GameObject and shows the On marker under the Hide entry.
            Assert.True(Shown(Item + "Hide/On"));
        }

        [Fact]
        public void Property_ListsTheGridsProperties_AndThePickedOneColoursIt()
        {
            Select("Basin Grid/Full", Grid);
            Click(Grid + "Property");
            // The list shows the grid's properties in this order.
            Assert.Equal(new[] { "Porosity", "Facies", "Pressure[2]" }, Texts(Grid + "Property/List"));
            Click(Grid + "Property/List/Facies");
            // The picked property's material is put on the grid's renderer, so the material name
            // equals the property name.
            Assert.Equal("Facies", GameObject.Find(Space + "Basin Grid/Full").GetComponent<Renderer>().material.name);
        }

        [Fact]
        public void Logs_ListTheWellsLogSets_AndShowingOneChangesItsViewModel()
        {
            Select("DB-1");
            Click(Item + "Logs/Expand");
            Assert.Equal(new[] { "Gamma Ray", "Density" }, Texts(Item + "Logs/List"));
            Click(Item + "Logs/List/Density");
            // Both log sets start shown. Clicking Density toggles it off in its view model and
            // removes its object under the well, while Gamma Ray stays marked on.
            Assert.False(ViewModel<LogSetViewModel>("db-ls2").ActiveSelf);
            Assert.False(Shown(Space + "DB-1/Density"));
            Assert.True(Shown(Item + "Logs/List/Gamma Ray/On"));
        }

        /// <summary>Showing a log set while the well's logs are off turns them on, from a log set's own menu too.</summary>
        [Fact]
        public void Logs_ShowingALogSetWhileTheLogsAreOff_TurnsThemOn()
        {
            Select("DB-1/Gamma Ray");
            // Selects the Gamma Ray set itself, turns Density off, then turns the well's logs off,
            // so Gamma Ray disappears from the well too.
            Click(Item + "WellLogs/Expand", Item + "WellLogs/List/Density", Item + "WellLogs");
            Assert.False(Shown(Space + "DB-1/Gamma Ray"));
            Click(Item + "WellLogs/List/Density");
            // Clicking Density while the logs are off shows that set and turns the logs back on,
            // which the On marker under WellLogs confirms.
            Assert.True(ViewModel<LogSetViewModel>("db-ls2").GetAdminViewModel().ActiveSelf);
            Assert.True(Shown(Space + "DB-1/Density"));
            Assert.True(Shown(Item + "WellLogs/On"));
        }

        [Fact]
        public void Info_ShowsTheItemsValues_InTheUnitSystem()
        {
            Select("DB-1");
            App.Run("click " + Item + "Info", "wait 0.5");
            // Rows show position, depth and total depth with one decimal, in metres by default.
            Assert.Equal(new[] { "X: -300.0 m", "Y: 150.0 m", "Depth: 0.0 m", "Total depth: 2400.0 m" }, Texts(Item + "InfoPanel/Rows"));
            App.Get<IUnitSystemService>().UnitSystemName = "Field";
            App.Frames(1);
            // 2400 m / 0.3048 m per ft = 7874.0 ft. One frame is enough for the rows to redraw.
            Assert.Equal("Total depth: 7874.0 ft", Texts(Item + "InfoPanel/Rows").Last());
            // Sets the unit system back to Metric, the system the test began with.
            App.Get<IUnitSystemService>().UnitSystemName = "Metric";
        }

        [Fact]
        public void Grid_FiltersByThePickedClasses_HidesAMesh_AndAnimatesItsTimeSteps()
        {
            Select("Basin Grid/Full", Grid);
            Click(Grid + "Filter", Filter + "Properties/Facies/Classes");
            Assert.Equal(new[] { "Facies", "Sand", "Shale", "Coal" }, Texts(Grid + "FilterMenu"));
            // Facies is chosen as the filter property and only Sand is picked, so Apply rebuilds
            // the mesh from Sand cells; the check expects 32 vertices left.
            Click(Filter + "Properties/Facies/Filter", Filter + "Classes/Sand", Filter + "Apply");
            var full = GameObject.Find(Space + "Basin Grid/Full");
            Assert.Equal(4 * 8, full.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Assert.True(Shown(Grid + "Filter/On"));

            // The time-steps animation moves the selection through the Pressure[...] properties,
            // so after 1.5 s the selected name begins with that prefix.
            App.Run("click " + Grid + "TimeSteps", "wait 1.5");
            Assert.StartsWith("Pressure[", ViewModel<Grid3DViewModel>("db-g1").SelectedPropertyName);
            Click(Grid + "HideMesh");
            Assert.False(full.activeSelf);
        }

        /// <summary>Picking a class twice unpicks it; only the classes picked in the end filter the grid.</summary>
        [Fact]
        public void Grid_ClassPickedTwice_IsLeftOutOfTheFilter()
        {
            Select("Basin Grid/Full", Grid);
            Click(Grid + "Filter", Filter + "Properties/Facies/Classes", Filter + "Properties/Facies/Filter");
            // Sand is toggled on and then off again, which leaves only Coal picked; the asserts
            // expect that class as the value 3.
            Click(Filter + "Classes/Sand", Filter + "Classes/Coal", Filter + "Classes/Sand", Filter + "Apply");
            var grid = ViewModel<Grid3DViewModel>("db-g1");
            // The view model's filter and the item's stored selection must agree.
            Assert.Equal(new[] { 3 }, grid.GridFilter.GridFilters["Facies"]);
            Assert.Equal(new[] { 3 }, grid.Item.SelectedGridFilters["Facies"]);
        }

        [Fact]
        public void WellAnimation_PlaysDownThePath_PausesAndMovesWithTheSlider()
        {
            Select("DB-1");
            App.Run("click " + Item + "WellAnimation/Play", "wait 1");
            var well = ViewModel<WellBoreViewModel>("db-w1");
            // The assert accepts a 40–60 m band rather than one exact depth.
            Assert.InRange(well.AnimationMD, 40f, 60f);
            // A second click on Play pauses, so the next change comes from the slider alone.
            Click(Item + "WellAnimation/Play");
            GameObject.Find(Item + "WellAnimation/Depth").GetComponent<Slider>().value = 1800f;
            App.Run("wait 0.5");
            // Setting the slider moves AnimationMD to its value, and the label prints it with one
            // decimal and the unit.
            Assert.Equal(1800f, well.AnimationMD);
            Assert.Equal("1800.0 m", GameObject.Find(Item + "WellAnimation/Value").GetComponent<TMP_Text>().text);
        }
    }
}
