/*
 * Covers the AR geology app's project flow and the services beneath it. The first tests drive the
 * app through its canvas: opening a project into one GameObject per item, the detail view's fields
 * and history, and the order of the project list. The rest call services directly: the view model
 * and GameObject factories, the scaling of project bounds into the model, and how demo datasets
 * count and build items. One of those checks that every well built from demo and cloud project
 * data has a path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts;
using Talneto.BaselineZ.Apps.GeologyApp.AR.UI;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Geology.Unity.Factories;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class GeologyTests
    {
        /// <summary>
        /// An InformationPoint subtype with no registration of its own; the factory test uses it to
        /// show the fallback to a base type's mapping.
        /// </summary>
        private class Marker : InformationPoint
        {
            public Marker(ItemId id) : base(id) { }
        }

        /// <summary>
        /// Reads TextMeshProUGUI, the canvas text component used by the AR app's UI.
        /// </summary>
        private static string Text(string path) => GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void ViewInAR_OpensTheProject_WithAGameObjectPerItem_AndClosingRemovesThem()
        {
            var root = App.OpenNorthField();
            var tools = App.Get<IToolService>();
            // Turns the core table tool on before the project is closed, so the test can see the
            // close turn it off.
            tools.ToggleTool<Talneto.BaselineZ.Geology.MRTK.Tools.WellCoreTableTool>(true);

            Assert.Equal(MenuNavigationStateEnum.ProjectView, Object.FindObjectOfType<GeologyMenuNavigation>().State);
            // Each dataset item becomes one child, in the dataset's order and named after the
            // item.
            Assert.Equal(DemoDatasets.FindByName("North Field").Items.Select(i => i.Name), root.transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal(8, App.Get<IProjectService>().Project.Items.Count);

            App.Run("click ARCanvas/ProjectView/Close");
            Assert.Null(GameObject.Find("Space3D/North Field"));
            Assert.Null(App.Get<IProjectService>().Project);
            // Closing the project removes its scene object, clears the current project, turns the
            // core table tool off and returns to the project list.
            Assert.False(tools.GetToolState(typeof(Talneto.BaselineZ.Geology.MRTK.Tools.WellCoreTableTool)));
            Assert.True(GameObject.Find("ARCanvas/ProjectList").activeInHierarchy);
        }

        [Fact]
        public void DetailView_ShowsTheDemoProject_WithViewInARHiddenByTheLicence()
        {
            App.Start(true);
            // The 40 frames let the detail view fill in before its fields are read.
            App.Run("click ARCanvas/ProjectList/Rows/Delta Basin/Open", "frames 40");
            const string layout = "ARCanvas/ProjectDetail/Portrait";

            Assert.Equal("Delta Basin", Text($"{layout}/Title"));
            Assert.Equal("14 Oct 2026 15:00", Text($"{layout}/LastOpened"));
            Assert.Equal("4.20 Mb", Text($"{layout}/Size"));
            var content = GameObject.Find($"{layout}/Content").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text);
            // Content lists each item kind followed by its count, in pairs.
            Assert.Equal(new[] { "Grid3D", "1", "Property", "4", "Horizon", "1", "Boundary", "1", "Target", "2", "WellBore", "1", "LogSet", "2", "Log", "2" }, content);
            Assert.Equal("DefaultCloudImage", GameObject.Find($"{layout}/ProjectImage").GetComponent<Image>().sprite.name);
            // The layout has no View in AR button for this project.
            Assert.Null(GameObject.Find($"{layout}/ViewInAR"));
            App.Run($"click {layout}/Tabs/DescriptionTab");
            // The description tab swaps in the project's description text.
            Assert.StartsWith("A basin model", Text($"{layout}/Description/Text"));

            App.Run("click ARCanvas/ProjectDetail/Portrait/Back");
            Assert.NotNull(GameObject.Find("ARCanvas/ProjectList/Rows/Delta Basin"));
        }

        [Fact]
        public void DetailView_ShowsTheHistoryAgainOnReopening_AndHidesItsLoadingIconWhenTheFetchFails()
        {
            const string layout = "ARCanvas/ProjectDetail/Portrait";
            // Starts a local test cloud server on a free port and registers a device with it
            // before the app starts and signs in.
            var server = TestCloud.Start(TestCloud.FreePort(), false);
            TestCloud.NewDevice(server.Url);
            App.Start(true);
            App.Run("frames 5", "click ARCanvas/ProjectList/SignIn");
            App.Until("ARCanvas/ProjectList/Rows/West Ridge");
            App.Run("click ARCanvas/ProjectList/Rows/West Ridge/Open", "wait 0.5", $"click {layout}/Tabs/HistoryTab", "wait 1");
            // The history tab is opened once, then the detail view is left and reopened; the
            // history text must be shown again on the second opening.
            App.Run($"click {layout}/Back", "click ARCanvas/ProjectList/Rows/West Ridge/Open", "wait 1");
            Assert.Contains("Added the appraisal wells", Text($"{layout}/History/Text"));

            server.Dispose();
            // With the server disposed, the history fetch fails, and the loading icon must not
            // stay on screen.
            App.Run($"click {layout}/Back", "click ARCanvas/ProjectList/Rows/West Ridge/Open", "wait 1");
            Assert.Null(GameObject.Find($"{layout}/History/Loading"));
        }

        [Fact]
        public void ProjectList_ShowsTheMostRecentlyViewedFirst()
        {
            App.Start(true);
            Assert.Equal(new[] { "North Field", "Delta Basin", "Coastal Survey" }, App.Get<ProjectListService>().GetProjects().Select(p => p.Name));
        }

        /// <summary>Every well of the demo projects and of the cloud stand-in's projects has a path for its menu's well animation to span.</summary>
        [Fact]
        public void Wells_OfTheDemoAndCloudProjects_HaveAPath()
        {
            App.Start(true);
            // Reads each JSON file under Data/projects and keeps the Items of its last commit as a
            // list of DemoItem.
            var cloud = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Data", "projects")).Select(file => JObject.Parse(File.ReadAllText(file))["Commits"].Last["Items"].ToObject<List<DemoItem>>());
            // Each item list, from the demo or the cloud files, is wrapped in a throwaway
            // DemoDataset so CreateItems builds both the same way; only wells are kept.
            var wells = DemoDatasets.All.Select(dataset => dataset.Items).Concat(cloud).SelectMany(items => new DemoDataset { Items = items }.CreateItems()).OfType<WellBore>();
            Assert.All(wells, well => Assert.NotEmpty(well.Stations));
        }

        [Fact]
        public void ViewModelFactory_UsesTheNearestMappedItemType()
        {
            // A factory with an empty container and one mapping, InformationPoint to its view
            // model.
            var factory = new ItemViewModelFactoryService(new DiContainer());
            factory.Register(typeof(InformationPoint), typeof(InformationPointViewModel));

            // Marker has no mapping, so the factory walks up to InformationPoint and uses that
            // type's view model.
            Assert.IsType<InformationPointViewModel>(factory.Create(new Marker("m")));
            // The factory maps Annotation to nothing and returns null instead of throwing.
            Assert.Null(factory.Create(new Annotation("a")));
        }

        [Fact]
        public void GameObjectFactories_ShowAMadeAntiCollisionPlane_AndSkipKindsWithoutAFactory()
        {
            App.Start(true);
            var viewModel = (AntiCollisionPlaneViewModel)App.Get<IItemViewModelFactoryService>().Create(new AntiCollisionPlane("acp") { Name = "Plane" });
            Assert.True(viewModel.ActiveSelf);
            // A newly made plane view model starts shown, with Distance as its selected property.
            Assert.Equal("Distance", viewModel.SelectedPropertyName);

            var factories = App.Get<IGameObjectFactoryService>();
            var parent = new GameObject("Parent").transform;
            var plane = factories.Create(viewModel, parent);
            Assert.Equal("Plane", plane.name);
            Assert.True(plane.activeSelf);
            // The GameObject takes the item's name, starts active and is parented under the given
            // transform.
            Assert.Same(parent, plane.transform.parent);
            // Top gets a view model, but no GameObject factory handles it, so Create returns null.
            Assert.Null(factories.Create(App.Get<IItemViewModelFactoryService>().Create(new Top("top")), parent));
        }

        [Fact]
        public void Scaling_FitsTheProjectsLargestSideIntoTheModel()
        {
            var scaling = new ScalingService();
            // The largest side is 200, so locations become (point − centre) / 200. For example,
            // (200, 25, 0) − (100, 0, 0) = (100, 25, 0), which gives (0.5, 0.125, 0); the centre
            // maps to zero.
            scaling.FitToBounds(new Bounds(new Vector3(100, 0, 0), new Vector3(200, 50, 10)));
            Assert.Equal(Vector3.zero, scaling.GetLocation(new Vector3(100, 0, 0)));
            Assert.Equal(new Vector3(0.5f, 0.125f, 0), scaling.GetLocation(new Vector3(200, 25, 0)));
        }

        [Fact]
        public void DemoDataset_CountsItemsPerKind_AndLeavesOutUnknownKinds()
        {
            var dataset = new DemoDataset { Name = "Test" };
            dataset.Items.Add(new DemoItem { Kind = "Horizon", Id = "h1" });
            dataset.Items.Add(new DemoItem { Kind = "Horizon", Id = "h2" });
            dataset.Items.Add(new DemoItem { Kind = "Volcano", Id = "v1" });

            // Assets counts items per kind in the order kinds first appear, and it still counts
            // the unknown Volcano kind.
            Assert.Equal(new[] { ("Horizon", 2), ("Volcano", 1) }, dataset.Assets.Select(a => (a.ContentName, a.Count)));
            // CreateItems builds only known kinds, so the Volcano entry yields no item.
            Assert.Equal(new[] { "h1", "h2" }, dataset.CreateItems().Select(i => (string)i.ItemId));
        }
    }
}
