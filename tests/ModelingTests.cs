using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ModelingTests
    {
        private const string Panel = "ModelingPanel/Content/";
        private const string Field = "Space3D/North Field/";
        private const string Inline = "pick " + Field + "NF 3D Survey/Inline ";
        private const string Settle = "wait 0.3";

        /// <summary>Signs in, opens North Field and, behind the licence check, the modelling panel.</summary>
        private static void OpenPanel(params string[] commands)
        {
            App.SignIn();
            App.Run("open North Field", "gesture right PalmUp on", "wait 1", "call HandMenu/Panel/Right/Modeling ModelingToolsButton.OnToggleClick");
            App.Until(Panel + "Wells");
            App.Run(commands);
        }

        private static List<Item> Items => App.Get<IProjectService>().Project.Items.ToList();

        private static T Item<T>(string name) where T : Item => Items.OfType<T>().FirstOrDefault(item => item.Name == name);

        private static string Caption(string path) => GameObject.Find(Panel + path + "/Caption").GetComponent<TMP_Text>().text;

        [Fact]
        public void LicenceGate_HidesTheModelingButton_ACallOpensThePanel()
        {
            App.SignIn();
            App.Run("gesture right PalmUp on", "wait 1", "open North Field", "wait 1");
            Assert.False(App.Get<ILicenseRightsService>().LicenseConfiguration.ModelingPanel);
            Assert.Null(GameObject.Find("HandMenu/Panel/Right/Modeling/Content"));
            Assert.Null(GameObject.Find(Panel + "Wells"));

            App.Run("call HandMenu/Panel/Right/Modeling ModelingToolsButton.OnToggleClick");
            Assert.NotNull(App.Until(Panel + "Wells"));
        }

        [Fact]
        public void Panel_EntersAndLeavesConceptModeling_ACategoryListsItsModelledItems()
        {
            OpenPanel("click " + Panel + "Wells/Create/New", Inline + "0.1 -0.2 0.1");
            Assert.True(App.Get<IConceptModelingService>().ModelingActive);
            Assert.Equal("Planned well 1", Caption("Wells/Items"));
            Assert.Single(GameObject.Find(Panel + "Wells/Items").GetComponent<TMP_Dropdown>().options);

            App.Run("wait 1", "call HandMenu/Panel/Right/Modeling ModelingToolsButton.OnToggleClick", "wait 1");
            Assert.Null(GameObject.Find(Panel + "Wells"));
            Assert.False(App.Get<IConceptModelingService>().ModelingActive);
        }

        [Fact]
        public void Wells_ADeviatedWellReachesThePickedPoint_AnotherMethodRecomputesItsPath()
        {
            OpenPanel("click " + Panel + "Wells/Create/New", Inline + "0.1 -0.2 0.1", Settle);
            var picked = App.Get<IScalingService>().ConvertToDomain(GameObject.Find(Field + "NF 3D Survey/Inline").transform.position + new Vector3(0.1f, -0.2f, 0.1f));
            var well = Item<WellBore>("Planned well 1");
            Assert.NotNull(GameObject.Find(Field + "Planned well 1"));
            Assert.True((well.Stations.Last().Location - picked).magnitude < 0.5f);

            App.Run("choose " + Panel + "Wells/Method Tangential");
            Assert.Equal(TRAJECTORY_ALGORITHM.TANGENTIAL, well.TrajectoryAlgorithm);
            Assert.True((well.Stations.Last().Location - picked).magnitude > 5f);
        }

        [Fact]
        public void Surfaces_APickCreatesAHorizonOrFault_LaterPicksAddToIt()
        {
            OpenPanel("click " + Panel + "Tabs/Horizons", "click " + Panel + "Horizons/Create/New", Inline + "0.1 -0.2 0.1",
                "click " + Panel + "Horizons/AddPoints", "click " + Panel + "Horizons/AddPoints", Inline + "0.2 -0.2 0.1",
                "click " + Panel + "Tabs/Faults", "click " + Panel + "Faults/Create/New", "pick " + Field + "NF 3D Survey/Time 0 -0.1 0");
            Assert.Equal(new[] { "Inline", "Inline" }, Item<Horizon>("Interpreted horizon 1").Picks.Select(p => p.SliceId));
            Assert.Equal("Time", Item<Fault>("Interpreted fault 1").Picks.Single().SliceId);
            Assert.NotNull(GameObject.Find(Field + "Interpreted fault 1"));
        }

        [Fact]
        public void AntiCollisionPlane_LiesBetweenTwoPickedWells()
        {
            OpenPanel("click " + Panel + "Wells/Create/New", Inline + "0.1 -0.2 0.1", "click " + Panel + "Wells/CreateTab", "click " + Panel + "Wells/Create/New", Inline + "0.15 -0.2 0.1",
                "click " + Panel + "Tabs/AntiCollisionPlane", "click " + Panel + "AntiCollisionPlane/Create/New", "pick " + Field + "Planned well 1", "pick " + Field + "Planned well 2");
            var plane = Item<AntiCollisionPlane>("Anti-collision plane 1");
            Assert.Equal("Planned well 2", plane.SecondWellBore.Name);
            Assert.Equal("Planned well 2", GameObject.Find(Panel + "AntiCollisionPlane/WellBore2").GetComponent<TMP_Text>().text);
            Assert.True(plane.Distance > 50f && plane.Distance < 110f);
            Assert.Equal(plane.Distance, (plane.FirstWellBore.GetNearestStation(plane.Location).Location - plane.Location).magnitude * 2f, 0);
        }

        [Fact]
        public void GeoTarget_TakesEachShapeAndItsSizes()
        {
            OpenPanel("click " + Panel + "Tabs/GeoTargets", "click " + Panel + "GeoTargets/Create/New", "pick " + Field + "Top Reservoir", Settle,
                "type " + Panel + "GeoTargets/Rectangular/HalfLength 250");
            var target = Item<GeoTarget>("Geo target 1");
            Assert.Equal(250f, ((GeoTargetRectangular)target.Shape).HalfLength);

            App.Run("choose " + Panel + "GeoTargets/Shape Circular", "type " + Panel + "GeoTargets/Circular/Radius 80");
            Assert.Equal(80f, ((GeoTargetCircular)target.Shape).Radius);
            App.Run("choose " + Panel + "GeoTargets/Shape Elliptical");
            Assert.Equal(125f, ((GeoTargetElliptical)target.Shape).SemiMajor);
            App.Run("choose " + Panel + "GeoTargets/Shape Point");
            Assert.IsType<GeoTargetPoint>(target.Shape);
        }

        [Fact]
        public void DlsLog_OfTheSelectedWell_HasTheBuildRateAlongItsCurve()
        {
            OpenPanel("click " + Panel + "Wells/Create/New", Inline + "0.1 -0.2 0.1", Settle, "click " + Panel + "Logs/DLS");
            var log = Item<Log>("Planned well 1 DLS");
            Assert.Equal(Item<WellBore>("Planned well 1").Stations.Select(s => s.MD), log.Depths);
            Assert.Equal(0f, log.Values[1]);
            Assert.Equal(3f, log.Values.Max(), 1);
        }

        [Fact]
        public void Delete_WhileOn_DeletesAClickedModelledItemOnly()
        {
            OpenPanel("click " + Panel + "Wells/Create/New", Inline + "0.1 -0.2 0.1", Settle, "click " + Panel + "Logs/DLS",
                "click " + Panel + "Delete", "pick " + Field + "NF-1", "pick " + Field + "Planned well 1");
            Assert.NotNull(Item<WellBore>("NF-1"));
            Assert.Null(Item<WellBore>("Planned well 1"));
            Assert.Null(Item<Log>("Planned well 1 DLS"));
            Assert.Null(GameObject.Find(Field + "Planned well 1"));
        }

        [Fact]
        public void UndoAndRedo_TakeBackAndRedoEachStep()
        {
            OpenPanel("click " + Panel + "Wells/Create/New", Inline + "0.1 -0.2 0.1", Settle, "choose " + Panel + "Wells/Method Tangential");
            var well = Item<WellBore>("Planned well 1");
            App.Run("click " + Panel + "Undo");
            Assert.Equal(TRAJECTORY_ALGORITHM.MINIMUM_CURVATURE, well.TrajectoryAlgorithm);
            App.Run("click " + Panel + "Undo");
            Assert.Null(Item<WellBore>("Planned well 1"));
            App.Run("click " + Panel + "Redo", "click " + Panel + "Redo");
            Assert.Equal(TRAJECTORY_ALGORITHM.TANGENTIAL, Item<WellBore>("Planned well 1").TrajectoryAlgorithm);
            Assert.NotNull(GameObject.Find(Field + "Planned well 1"));
        }

        [Fact]
        public void CommandStack_UndoesNothingPastItsEnds_ANewStepDropsTheUndoneOnes()
        {
            OpenPanel("click " + Panel + "Undo", "click " + Panel + "Redo", "click " + Panel + "Tabs/GeoTargets",
                "click " + Panel + "GeoTargets/Create/New", "pick " + Field + "Top Reservoir", Settle, "type " + Panel + "GeoTargets/Rectangular/HalfLength 250",
                "click " + Panel + "Undo", "type " + Panel + "GeoTargets/Rectangular/HalfWidth 50", "click " + Panel + "Redo");
            var shape = (GeoTargetRectangular)Item<GeoTarget>("Geo target 1").Shape;
            Assert.Equal(new[] { 100f, 50f }, new[] { shape.HalfLength, shape.HalfWidth });

            App.Run("click " + Panel + "Undo", "click " + Panel + "Undo", "click " + Panel + "Undo");
            Assert.Null(Item<GeoTarget>("Geo target 1"));
            Assert.Equal(8, Items.Count);
        }

        [Fact]
        public void CalculationMethods_OnlyMinimumCurvatureFollowsACircularBuildExactly()
        {
            var calculation = new WellCalculationService();
            var stations = calculation.CurveAndHold(Vector3.zero, Vector3.down, 0f, new Vector3(0f, -1000f, 300f), WellPlanningController.TurnRadius);
            var ends = new Dictionary<TRAJECTORY_ALGORITHM, float>();
            foreach (TRAJECTORY_ALGORITHM method in System.Enum.GetValues(typeof(TRAJECTORY_ALGORITHM)))
            {
                var well = new WellBore("w") { Stations = stations, TrajectoryAlgorithm = method };
                calculation.CalculatePositions(well);
                ends[method] = (stations.Last().Location - new Vector3(0f, -1000f, 300f)).magnitude;
            }
            Assert.True(ends[TRAJECTORY_ALGORITHM.MINIMUM_CURVATURE] < 0.005f);
            Assert.InRange(ends[TRAJECTORY_ALGORITHM.BALANCED_TANGENTIAL], 0.01f, 0.1f);
            Assert.InRange(ends[TRAJECTORY_ALGORITHM.AVERAGE_ANGLE], 0.01f, 0.1f);
            Assert.True(ends[TRAJECTORY_ALGORITHM.TANGENTIAL] > 2f);
        }

        [Fact]
        public void Dls_IsTheDoglegPer30Metres()
        {
            var calculation = new WellCalculationService();
            var station = new Station { MD = 100f, Inclination = 10f, Azimuth = 350f };
            Assert.Equal(0f, calculation.DoglegSeverity(station, new Station { MD = 160f, Inclination = 10f, Azimuth = 350f }));
            Assert.Equal(3f, calculation.DoglegSeverity(station, new Station { MD = 110f, Inclination = 11f, Azimuth = 350f }), 2);
            Assert.Equal(6.81f, calculation.DoglegSeverity(station, new Station { MD = 130f, Inclination = 10f, Azimuth = 30f }), 2);
        }
    }
}
