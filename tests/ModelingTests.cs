/*
 * Drives the modelling panel in the North Field project: entering modelling behind the licence
 * gate, making wells, horizons, faults, anti-collision planes and geo targets by clicks and picks,
 * DLS logs, delete, and undo and redo. Open signs in, opens the panel and runs a command list in
 * which the Selected marker waits until the item just made is selected; Choose and Item read
 * dropdowns and project items by name. The last two tests call the well calculation service
 * directly to compare trajectory methods and to check dogleg severity.
 */
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;
using Xunit;
using static Talneto.BaselineZ.Geology.Core.Services.TRAJECTORY_ALGORITHM;

namespace Program.Tests
{
    public class ModelingTests
    {
        private const string P = "ModelingPanel/Content/";
        private const string Field = "Space3D/North Field/";
        /// <summary>
        /// Calls the hand menu's toggle handler directly, so the panel opens even where the licence
        /// hides the button.
        /// </summary>
        private const string Toggle = "call HandMenu/Panel/Right/Modeling ModelingToolsButton.OnToggleClick";
        /// <summary>
        /// A well is made by clicking New, picking a point offset (0.1, -0.2, 0.1) from the
        /// survey's inline slice, then waiting until it is selected; Well[0] and Well[1] are also
        /// reused alone.
        /// </summary>
        private static readonly string[] Well = { "click " + P + "Wells/Create/New", "pick " + Field + "NF 3D Survey/Inline 0.1 -0.2 0.1", Selected };
        /// <summary>
        /// A geo target is made the same way from its own tab, with the pick on the Top Reservoir
        /// surface.
        /// </summary>
        private static readonly string[] Target = { "click " + P + "Tabs/GeoTargets", "click " + P + "GeoTargets/Create/New", "pick " + Field + "Top Reservoir", Selected };

        /// <summary>Not a host command: frames pass until a modelled item is selected, as the panel does once the item it made has its object.</summary>
        private const string Selected = "selected";

        /// <summary>Signs in, opens North Field and, behind the licence check, the modelling panel.</summary>
        private static void Open(params string[] commands)
        {
            App.SignIn();
            App.Run("open North Field", "gesture right PalmUp on", "wait 1", Toggle, "wait 1");
            App.Until(P + "Wells");
            foreach (var command in commands)
            {
                // Commands run in order; the Selected marker instead runs frames until the current
                // selection names a project item whose IsModelled is true, so the following
                // commands act on the item just made.
                if (command != Selected) App.Run(command);
                else UnityEngine.StandIn.Player.RunUntil(() => App.Get<ISelectHoverService>().CurrentSelection is { } selected && Item<Item>(selected.name)?.IsModelled == true);
            }
        }

        /// <summary>Opens the dropdown at the path and clicks its option, as the user does.</summary>
        private static void Choose(string path, string option)
        {
            App.Run("click " + path);
            // Options are named like "Item 2: Circular", so matching the ": option" suffix finds
            // the entry by its label whatever its index; First throws if no option matches.
            var item = GameObject.Find(path + "/Dropdown List").transform.Cast<Transform>().First(t => t.name.EndsWith(": " + option));
            App.Run($"click {path}/Dropdown List/{item.name}");
        }

        /// <summary>
        /// The first project item of type T with that name, or null, which tests use to assert that
        /// a delete or an undo removed it.
        /// </summary>
        private static T Item<T>(string name) where T : Item => App.Get<IProjectService>().Project.Items.OfType<T>().FirstOrDefault(i => i.Name == name);

        private static string Text(string path) => GameObject.Find(P + path).GetComponent<TMP_Text>().text;

        [Fact]
        public void LicenceGate_HidesTheButton_ACallOpensThePanel()
        {
            App.SignIn();
            App.Run("gesture right PalmUp on", "wait 1", "open North Field", "wait 1");
            // Without the licence the hand menu shows no Modeling content, yet calling the toggle
            // handler still opens the panel.
            Assert.Null(GameObject.Find("HandMenu/Panel/Right/Modeling/Content"));
            App.Run(Toggle);
            Assert.NotNull(App.Until(P + "Wells"));
        }

        [Fact]
        public void Panel_EntersAndLeavesModeling_AKindListsItsModelledItems()
        {
            Open(Well);
            Assert.True(App.Get<IConceptModelingService>().ModelingActive);
            Assert.Equal("Planned well 1", Text("Wells/Items/Caption"));
            // Only modelled items are listed, so the field's own wells NF-1 and NF-2 are not
            // options and the made well is the only one.
            Assert.Single(GameObject.Find(P + "Wells/Items").GetComponent<TMP_Dropdown>().options);
            App.Run(Toggle, "wait 1");
            Assert.False(App.Get<IConceptModelingService>().ModelingActive);
        }

        [Fact]
        public void Wells_ADeviatedWellReachesThePick_AnotherMethodRecomputesIt()
        {
            Open(Well);
            // The pick as a domain position: the inline slice's world position plus the pick
            // offset, converted through the scaling service.
            var picked = App.Get<IScalingService>().ConvertToDomain(GameObject.Find(Field + "NF 3D Survey/Inline").transform.position + new Vector3(0.1f, -0.2f, 0.1f));
            var well = Item<WellBore>("Planned well 1");
            Assert.NotNull(GameObject.Find(Field + "Planned well 1"));
            // With the default method the last station lies within 0.5 of the pick; after
            // switching to Tangential the same well's stations end more than 5 away.
            Assert.True((well.Stations.Last().Location - picked).magnitude < 0.5f);
            Choose(P + "Wells/Method", "Tangential");
            Assert.Equal(TANGENTIAL, well.TrajectoryAlgorithm);
            Assert.True((well.Stations.Last().Location - picked).magnitude > 5f);
        }

        /// <summary>A made well is the chosen one also once there are wells, so a method acts on it.</summary>
        [Fact]
        public void Wells_AWellMadeAfterAnother_IsChosen()
        {
            // The second well is made from the create tab and picked 0.05 further along x; the
            // method change that follows must act on it, not on the first well.
            Open(Well.Concat(new[] { "click " + P + "Wells/CreateTab", Well[0], "pick " + Field + "NF 3D Survey/Inline 0.15 -0.2 0.1", "wait 1" }).ToArray());
            Choose(P + "Wells/Method", "Tangential");
            Assert.Equal(TANGENTIAL, Item<WellBore>("Planned well 2").TrajectoryAlgorithm);
        }

        [Fact]
        public void Surfaces_APickCreatesAHorizonOrFault_LaterPicksAddToIt()
        {
            // The first pick creates the horizon and the later pick on the same point adds to it,
            // giving two picks; the fault is made by one pick on the Time slice, which becomes
            // that pick's SliceId.
            Open("click " + P + "Tabs/Horizons", "click " + P + "Horizons/Create/New", Well[1], "click " + P + "Horizons/AddPoints",
                "click " + P + "Horizons/AddPoints", Well[1], "click " + P + "Tabs/Faults", "click " + P + "Faults/Create/New", "pick " + Field + "NF 3D Survey/Time");
            Assert.Equal(2, Item<Horizon>("Interpreted horizon 1").Picks.Count);
            Assert.Equal("Time", Item<Fault>("Interpreted fault 1").Picks.Single().SliceId);
        }

        [Fact]
        public void AntiCollisionPlane_LiesMidwayBetweenTwoWells()
        {
            // Two wells picked 0.05 apart along x, then the plane tool picks both through their
            // scene objects.
            Open(Well.Concat(new[] { "click " + P + "Wells/CreateTab", Well[0], "pick " + Field + "NF 3D Survey/Inline 0.15 -0.2 0.1", "click " + P + "Tabs/AntiCollisionPlane",
                "click " + P + "AntiCollisionPlane/Create/New", "pick " + Field + "Planned well 1", "pick " + Field + "Planned well 2" }).ToArray());
            var plane = Item<AntiCollisionPlane>("Anti-collision plane 1");
            Assert.Equal("Planned well 2", Text("AntiCollisionPlane/WellBore2"));
            // The wells are expected 105 apart, to whole units, and the plane's location lies
            // 52.5, half of that, from the first well's nearest station.
            Assert.Equal(105f, plane.Distance, 0);
            Assert.Equal(52.5f, (plane.FirstWellBore.GetNearestStation(plane.Location).Location - plane.Location).magnitude, 0);
        }

        /// <summary>A well picked before the panel was left is not kept: the next plane takes two new picks.</summary>
        [Fact]
        public void AntiCollisionPlane_AWellPickedBeforeThePanelWasLeft_IsDropped()
        {
            // Leaving and reopening the panel between the picks of NF-1 and NF-2 discards NF-1, so
            // NF-2 becomes the first well and no plane is made.
            Open("click " + P + "Tabs/AntiCollisionPlane", "click " + P + "AntiCollisionPlane/Create/New", "pick " + Field + "NF-1", Toggle, "wait 1", Toggle, "wait 1",
                "click " + P + "AntiCollisionPlane/Create/New", "pick " + Field + "NF-2", "wait 1");
            Assert.Null(Item<AntiCollisionPlane>("Anti-collision plane 1"));
            Assert.Equal("NF-2", Text("AntiCollisionPlane/WellBore1"));
        }

        [Fact]
        public void GeoTarget_TakesEachShapeAndItsSizes()
        {
            Open(Target.Concat(new[] { "type " + P + "GeoTargets/Rectangular/HalfLength 250" }).ToArray());
            var target = Item<GeoTarget>("Geo target 1");
            Assert.Equal(250f, ((GeoTargetRectangular)target.Shape).HalfLength);
            Choose(P + "GeoTargets/Shape", "Circular");
            App.Run("type " + P + "GeoTargets/Circular/Radius 80");
            Assert.Equal(80f, ((GeoTargetCircular)target.Shape).Radius);
            Choose(P + "GeoTargets/Shape", "Elliptical");
            // Switching to Elliptical gives a shape whose SemiMajor is expected to be 125 without
            // any value being typed.
            Assert.Equal(125f, ((GeoTargetElliptical)target.Shape).SemiMajor);
            Choose(P + "GeoTargets/Shape", "Point");
            Assert.IsType<GeoTargetPoint>(target.Shape);
        }

        [Fact]
        public void DlsLog_OfTheSelectedWell_ShowsTheBuildRateAlongItsCurve()
        {
            Open(Well.Append("click " + P + "Logs/DLS").ToArray());
            // The log appears only after some frames, so frames run until it exists.
            UnityEngine.StandIn.Player.RunUntil(() => Item<Log>("Planned well 1 DLS") != null);
            var log = Item<Log>("Planned well 1 DLS");
            // The log has one value per station of the well, at the stations' measured depths.
            Assert.Equal(Item<WellBore>("Planned well 1").Stations.Select(s => s.MD), log.Depths);
            // Values are compared rounded to one decimal: the first two are 0 and the largest is
            // 3.
            Assert.Equal(new[] { 0f, 0f, 3f }, new[] { log.Values[0], log.Values[1], log.Values.Max() }.Select(v => (float)System.Math.Round(v, 1)));
        }

        [Fact]
        public void Delete_WhileOn_DeletesAClickedModelledItemOnly()
        {
            // Delete is switched on before the picks: NF-1 is not modelled and survives, while
            // Planned well 1 goes with its DLS log.
            Open(Well.Concat(new[] { "click " + P + "Logs/DLS", "click " + P + "Delete", "pick " + Field + "NF-1", "pick " + Field + "Planned well 1" }).ToArray());
            Assert.NotNull(Item<WellBore>("NF-1"));
            // The ?? lets one assertion cover both items: it passes only if the well and its log
            // are both gone.
            Assert.Null(Item<WellBore>("Planned well 1") ?? (Item)Item<Log>("Planned well 1 DLS"));
            Assert.Null(GameObject.Find(Field + "Planned well 1"));
        }

        /// <summary>Undoing a delete makes the well again before its log, so the log is under its well.</summary>
        [Fact]
        public void Undo_OfADelete_PutsTheLogBackUnderItsWell()
        {
            Open(Well.Concat(new[] { "click " + P + "Logs/DLS", "click " + P + "Delete", "pick " + Field + "Planned well 1", "click " + P + "Undo" }).ToArray());
            // The log's object is found at a path under the well's object.
            Assert.NotNull(GameObject.Find(Field + "Planned well 1/Planned well 1 DLS"));
        }

        [Fact]
        public void UndoAndRedo_TakeBackAndRedoEachStep()
        {
            Open(Well);
            Choose(P + "Wells/Method", "Tangential");
            var well = Item<WellBore>("Planned well 1");
            // The first Undo takes back the method change, bringing back minimum curvature; the
            // second takes back the well's creation.
            App.Run("click " + P + "Undo");
            Assert.Equal(MINIMUM_CURVATURE, well.TrajectoryAlgorithm);
            App.Run("click " + P + "Undo");
            Assert.Null(Item<WellBore>("Planned well 1"));
            // Two Redos replay the creation and then the method change, and the well's scene
            // object is made again.
            App.Run("click " + P + "Redo", "click " + P + "Redo");
            Assert.Equal(TANGENTIAL, Item<WellBore>("Planned well 1").TrajectoryAlgorithm);
            Assert.NotNull(GameObject.Find(Field + "Planned well 1"));
        }

        [Fact]
        public void CommandStack_DoesNothingPastItsEnds_ANewStepDropsTheUndoneOnes()
        {
            // Undo and Redo on an empty stack do nothing. HalfLength 250 is undone, then HalfWidth
            // 50 is a new step that drops the undone 250, so the last Redo has nothing to redo.
            Open(new[] { "click " + P + "Undo", "click " + P + "Redo" }.Concat(Target).Concat(new[] { "type " + P + "GeoTargets/Rectangular/HalfLength 250",
                "click " + P + "Undo", "type " + P + "GeoTargets/Rectangular/HalfWidth 50", "click " + P + "Redo" }).ToArray());
            var shape = (GeoTargetRectangular)Item<GeoTarget>("Geo target 1").Shape;
            // 100 is the HalfLength the target had before 250 was typed.
            Assert.Equal(new[] { 100f, 50f }, new[] { shape.HalfLength, shape.HalfWidth });
            // Two Undos take back the width and the creation; the third is past the start and
            // changes nothing, leaving eight project items.
            App.Run("click " + P + "Undo", "click " + P + "Undo", "click " + P + "Undo");
            Assert.Equal(8, App.Get<IProjectService>().Project.Items.Count);
        }

        [Fact]
        public void ShapeChange_ToTheShapeATargetHas_IsNoStep()
        {
            // Selecting the target from the Wells tab and coming back sets the shape dropdown to
            // the shape the target already has; because that records no step, the single Undo
            // takes back the creation itself.
            Open(Target.Concat(new[] { "click " + P + "Tabs/Wells", "pick " + Field + "Geo target 1", "click " + P + "Tabs/GeoTargets", "wait 0.3", "click " + P + "Undo" }).ToArray());
            Assert.Null(Item<GeoTarget>("Geo target 1"));
        }

        [Fact]
        public void CalculationMethods_OnlyMinimumCurvatureFollowsACircularBuildExactly()
        {
            // Stations of a curve and hold from the origin, heading down, toward a point 1000 down
            // and 300 across, built with the planner's turn radius.
            var calculation = new WellCalculationService();
            var target = new Vector3(0f, -1000f, 300f);
            var stations = calculation.CurveAndHold(Vector3.zero, Vector3.down, 0f, target, WellPlanningController.TurnRadius);
            var misses = new Dictionary<TRAJECTORY_ALGORITHM, float>();
            // The same station list is recomputed by each method in turn; CalculatePositions
            // rewrites the stations' locations, so each miss is the last station's distance from
            // the target under that method.
            foreach (var method in new[] { MINIMUM_CURVATURE, BALANCED_TANGENTIAL, AVERAGE_ANGLE, TANGENTIAL })
            {
                calculation.CalculatePositions(new WellBore("w") { Stations = stations, TrajectoryAlgorithm = method });
                misses[method] = (stations.Last().Location - target).magnitude;
            }
            // Only minimum curvature lands within 0.005; balanced tangential and average angle
            // miss by 0.01 to 0.1, and tangential by more than 2.
            Assert.True(misses[MINIMUM_CURVATURE] < 0.005f);
            Assert.InRange(misses[BALANCED_TANGENTIAL], 0.01f, 0.1f);
            Assert.InRange(misses[AVERAGE_ANGLE], 0.01f, 0.1f);
            Assert.True(misses[TANGENTIAL] > 2f);
        }

        [Fact]
        public void Dls_IsTheDoglegPer30Metres()
        {
            var calculation = new WellCalculationService();
            var station = new Station { MD = 100f, Inclination = 10f, Azimuth = 350f };
            // Unchanged angles give no dogleg, whatever the length between the stations.
            Assert.Equal(0f, calculation.DoglegSeverity(station, new Station { MD = 160f, Inclination = 10f, Azimuth = 350f }));
            // A 1° change in inclination over 10 m is 3° per 30 m.
            Assert.Equal(3f, calculation.DoglegSeverity(station, new Station { MD = 110f, Inclination = 11f, Azimuth = 350f }), 2);
            // Azimuth 350 to 30 is a 40° turn across north, not 320°; at inclination 10° the
            // dogleg is acos(1 − sin²10°·(1 − cos40°)) ≈ 6.81° over exactly 30 m.
            Assert.Equal(6.81f, calculation.DoglegSeverity(station, new Station { MD = 130f, Inclination = 10f, Azimuth = 30f }), 2);
        }
    }
}
