/*
 * Exercises the cored well of the Coastal Survey demo: depth labels and their collision groups,
 * the core pop-up, the core table, the pointer probe and information points. Most tests open the
 * project in the room after sign-in and reach the tools through the right wrist menu. The unit and
 * visibility tests open it in the AR app instead. Each test drives the app with text commands and
 * waits with frame counts, timed waits or RunUntil polling where content arrives over several
 * frames. It then checks object paths, text, transforms and view model state.
 */
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.Label;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    /// <summary>The Coastal Survey demo's cored well: core labels, pop-ups, the core table, the probe and information points.</summary>
    public class CoreTests
    {
        private const string Project = "Space3D/Coastal Survey/";
        /// <summary>
        /// Core 1 and Core 2 collide, and their labels are gathered into the collection under Core
        /// 1's label; this is the path of that collection.
        /// </summary>
        private const string Group = Project + "Core 1/WellCoreLabel(Clone)/WellCoreLabelCollection(Clone)/";
        /// <summary>
        /// Toggles on the right wrist panel are clicked through their Content child.
        /// </summary>
        private const string Right = "HandMenu/Panel/Right/";

        /// <summary>Signs in, opens the cored demo in the room and shows the right wrist menu.</summary>
        private static void Room(params string[] commands)
        {
            App.SignIn();
            // The right palm-up gesture opens the wrist menu that the Right paths rely on. The
            // one-second wait lets the project load before the caller's commands run.
            App.Run("open Coastal Survey", "gesture right PalmUp on", "wait 1");
            App.Run(commands);
        }

        /// <summary>Opens the cored demo in the AR app, which needs no sign-in.</summary>
        private static void OpenInAR()
        {
            App.Start(true);
            // After the project row is opened, the detail view's handler is called directly
            // instead of clicking a button.
            App.Run("click ARCanvas/ProjectList/Rows/Coastal Survey/Open", "call ARCanvas/ProjectDetail UIProjectDetailedView.OnClickViewInAR");
        }

        /// <summary>
        /// Throws if the path is not found, because GameObject.Find returns null.
        /// </summary>
        private static string Text(string path) => GameObject.Find(path).GetComponent<TMP_Text>().text;

        [Fact]
        public void CoreLabels_ShowEachCoresDepths_AndOpenTheCollidingOnesFromTheirGroupsSyncedButton()
        {
            Room();
            // Core 3 spans 420.0 m to 432.5 m, so the bracket shows 432.5 − 420.0 = 12.5 m.
            Assert.Equal("MD = 420.0 m - 432.5 m [12.5 m]", Text(Project + "Core 3/WellCoreLabel(Clone)/SubHeader"));
            Assert.NotNull(GameObject.Find(Project + "Core 3/WellCoreLabel(Clone)/Info"));
            // Core 3's label keeps its own Info. The two colliding labels are counted on the group
            // button, and their Info entries stay hidden until it is pressed.
            Assert.Equal("2", Text(Group + "Button/Counter"));
            Assert.Null(GameObject.Find(Group + "Labels/Info"));

            App.Run($"click {Group}Button");
            // The group button shows its On marker once pressed.
            Assert.NotNull(GameObject.Find(Group + "Button/On"));
            var group = GameObject.Find(Group + "Labels");
            // The info helpers appear over several frames, so the player runs until both exist.
            // The extra wait lets their positions settle before they are read.
            Player.RunUntil(() => group.GetComponentsInChildren<WellCoreLabelInfoHelper>().Length == 2);
            App.Run("wait 0.2");
            var labels = group.GetComponentsInChildren<WellCoreLabelInfoHelper>();
            Assert.Equal(new[] { "Core 1", "Core 2" }, labels.Select(label => label.Core.Name));
            // Opened labels are stacked downward 40 units apart, in core order.
            Assert.Equal(new[] { -40f, -80f }, labels.Select(label => label.transform.localPosition.y));
        }

        [Fact]
        public void CoreInfoButton_OpensThePopUp_WithTheCoresPhotographLoadedFromItsFile()
        {
            Room($"click {Project}Core 3/WellCoreLabel(Clone)/Info/Button");
            var core = App.Until("PopUpWellCore(Clone)/WholeCore(Clone)/Core/Texture");
            // The photograph loads from file after the pop-up appears, so the loop waits for a
            // texture. The loaded texture is named after the core id and is 4 × 8 pixels.
            Player.RunUntil(() => core.GetComponent<MeshRenderer>().material.mainTexture != null);
            var texture = core.GetComponent<MeshRenderer>().material.mainTexture;
            Assert.Equal(("cs-c3", 4, 8), (texture.name, texture.width, texture.height));
            Assert.Equal("Core 3", Text("PopUpWellCore(Clone)/Title"));
            Assert.Equal("UV light", Text("PopUpWellCore(Clone)/WholeCore(Clone)/Text"));
            App.Frames(10);
            // Euler angles read back in the 0–360 range. A y above 300 therefore means the core
            // has turned a little in the negative direction during the ten frames.
            Assert.True(core.transform.localEulerAngles.y > 300f);
        }

        [Fact]
        public void CoreTableToggle_LaysTheProjectsCoresOutOnTheTable()
        {
            Room($"click {Right}CoreTable/Content", "wait 0.5");
            var table = GameObject.Find("Tools").transform;
            // One child per core, in name order; the third child sits at x = 0.3, checked to three
            // decimal places.
            Assert.Equal(new[] { "Core 1", "Core 2", "Core 3" }, table.Cast<Transform>().Select(core => core.name));
            Assert.Equal(0.3f, table.GetChild(2).localPosition.x, 3);
        }

        [Fact]
        public void CoreTable_IsClearedAndTurnedOff_WhenTheProjectCloses()
        {
            // Exit closes the project and the same project is then reopened, so leftovers from the
            // first table would show up here.
            Room($"click {Right}CoreTable/Content", "wait 0.5", $"click {Right}Exit/Content", "open Coastal Survey", "wait 1");
            Assert.Equal(0, GameObject.Find("Tools").transform.childCount);
            Assert.NotNull(GameObject.Find(Right + "CoreTable/Content"));
            // The toggle is still there but no longer marked on.
            Assert.Null(GameObject.Find(Right + "CoreTable/Content/On"));
        }

        [Fact]
        public void Probe_ShowsTheDepthUnderThePointer_PinsAfterAHold_AndUnpinsWhenTheProjectCloses()
        {
            Room($"click {Right}Probe/Content", $"point right {Project}Core 3", "wait 0.5");
            Assert.Equal("Core 3", Text("PointerProbe/Tooltip/Title"));
            // Unpinned, the tooltip gives the depth under the pointer and asks for a pin before a
            // distance can be computed. The probe sits on Core 3's position to within 1e-4.
            Assert.Equal("Depth: 420.0 m\nDistance: <color=#0078D6>Pin to calculate</color>", Text("PointerProbe/Tooltip/Fields"));
            Assert.True(Vector3.Distance(GameObject.Find(Project + "Core 3").transform.position, GameObject.Find("PointerProbe").transform.position) < 1e-4f);

            // Holding the trigger for 1.5 s pins the probe, which moves it under the project
            // object. Its tooltip then shows a distance beginning with 24 and an Unpin button.
            App.Run("hold right trigger", "wait 1.5", "release right trigger");
            Assert.StartsWith("Depth: 420.0 m\nDistance: 24", Text(Project + "PointerProbe/Tooltip/Fields"));
            Assert.NotNull(GameObject.Find(Project + "PointerProbe/Unpin"));

            App.Run($"click {Right}Exit/Content", "wait 0.5");
            Assert.Null(GameObject.Find("PointerProbe/Tooltip"));
            // Closing the project removes the tooltip and leaves the probe at the hierarchy root.
            Assert.Null(GameObject.Find("PointerProbe").transform.parent);
        }

        [Fact]
        public void Probe_PinnedKeepsItsPlaceAndTarget_WhileThePointerMovesOn_UntilUnpinned()
        {
            Room($"click {Right}Probe/Content", $"point right {Project}Core 3", "wait 0.5", "hold right trigger", "wait 0.5", "release right trigger");
            // A 0.5 s hold is too short to pin, so no probe sits under the project yet.
            Assert.Null(GameObject.Find(Project + "PointerProbe"));

            // A 1.5 s hold pins the probe on Core 3, and the pointer then moves to Core 1.
            App.Run("hold right trigger", "wait 1.5", "release right trigger", $"point right {Project}Core 1", "wait 0.5");
            var probe = GameObject.Find(Project + "PointerProbe");
            Assert.Equal("Core 3", Text(Project + "PointerProbe/Tooltip/Title"));
            // The pinned probe keeps Core 3 as its title and stays at Core 3's position.
            Assert.True(Vector3.Distance(GameObject.Find(Project + "Core 3").transform.position, probe.transform.position) < 1e-4f);

            App.Run($"click {Project}PointerProbe/Unpin");
            // Unpin detaches the probe from the project and removes its tooltip.
            Assert.Null(probe.transform.parent);
            Assert.Null(GameObject.Find("PointerProbe/Tooltip"));
        }

        [Fact]
        public void Probe_TurnedOff_EndsItsHover_WhenThePointerMovesOffTheCores()
        {
            // Turns the probe on, hovers Core 3, turns the probe off and then points at the aura
            // handle; the hover must still end although the probe was off when the pointer left
            // the core.
            Room($"click {Right}Probe/Content", $"point right {Project}Core 3", "wait 0.5", $"click {Right}Probe/Content", "point right UIAura/UIHandle");
            Assert.False(GameObject.Find("PointerProbe").GetComponent<Talneto.BaselineZ.Systems.Probe.ProbeOnPointerPinnable>().IsHovering);
        }

        [Fact]
        public void InformationPoints_ShowOnTheirItems_AndACreatedOneIsSpawnedThroughTheCommandBus()
        {
            Room();
            // Information point objects are named from owner id, point id and measured depth, and
            // sit under their owning core.
            Assert.NotNull(GameObject.Find(Project + "Core 1/InfoPoint: OwnerId:[cs-c1] - PointId:[cs-ip1] - MD:[154]"));
            Assert.NotNull(GameObject.Find(Project + "Core 3/InfoPoint: OwnerId:[cs-c3] - PointId:[cs-ip2] - MD:[425]"));

            var project = App.Get<IProjectService>().ProjectViewModel;
            // Asks for a new point on Core 3, 0.01 above the core's world position.
            App.Get<IInformationPointService>().CreateInformationPoint(project.GetViewModel("cs-c3"), GameObject.Find(Project + "Core 3").transform.position + new Vector3(0f, 0.01f, 0f));
            // The new item arrives later, so the player runs until a UserGenerated point is among
            // the project's items. The last InformationPoint item is then taken as the created
            // one.
            Player.RunUntil(() => project.Item.Items.OfType<InformationPoint>().Any(point => point.Category == "UserGenerated"));
            var created = (InformationPointViewModel)project.GetViewModel(project.Item.Items.OfType<InformationPoint>().Last().ItemId);
            // OwnerItemId is filled in after the view model exists, hence the second wait.
            Player.RunUntil(() => created.OwnerItemId != null);
            Assert.True(created.IsUserGenerated);
            Assert.Equal("cs-c3", created.OwnerItemId);
            // Relative to its owner, the point keeps the 0.01 offset, checked to four decimals.
            Assert.Equal(0.01f, created.LocalPosition.y, 4);
        }

        [Fact]
        public void CoreLabel_ShowsItsDepthsInTheChosenUnitSystem()
        {
            OpenInAR();
            App.Get<IUnitSystemService>().UnitSystemName = "Field";
            App.Frames(1);
            // Each value is converted from metres on its own: 420 / 0.3048 ≈ 1377.95 → 1378.0 ft,
            // 432.5 / 0.3048 ≈ 1418.96 → 1419.0 ft, and 12.5 / 0.3048 ≈ 41.01 → 41.0 ft.
            Assert.Equal("MD = 1378.0 ft - 1419.0 ft [41.0 ft]", Text(Project + "Core 3/WellCoreLabel(Clone)/SubHeader"));
        }

        [Fact]
        public void LabelGroups_GoWhenTheCoreSetIsHidden_AndComeBackWhenItIsShown()
        {
            OpenInAR();
            var coreSet = (CoreSetViewModel)App.Get<IProjectService>().ProjectViewModel.GetViewModel("cs-cs1");
            // Hiding the core set removes the group button and deactivates Core 1's Info after a
            // frame.
            coreSet.ActiveSelf = false;
            App.Frames(1);
            Assert.Null(GameObject.Find(Group + "Button"));
            var info = GameObject.Find(Project + "Core 1/WellCoreLabel(Clone)").transform.Find("Info");
            Assert.False(info.gameObject.activeSelf);

            coreSet.ActiveSelf = true;
            App.Frames(1);
            Assert.Equal("2", Text(Group + "Button/Counter"));
            // Showing the set again rebuilds the group with its counter and moves the same Info
            // object back under the group's Labels.
            Assert.Equal(GameObject.Find(Group + "Labels").transform, info.parent);
            Assert.NotNull(GameObject.Find(Project + "Core 3/WellCoreLabel(Clone)/Info"));
        }
    }
}
