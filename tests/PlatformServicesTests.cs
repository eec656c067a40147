/*
 * Tests for platform services: unit display and conversion, tool state, pointer graphics, room
 * placement, loading progress, project permissions, resetting view models, object movement, debug
 * messages, textures, the thread helper and information points. Some build a service directly with
 * UnityThreadHelperService.Instance; others start the app or open North Field and take services
 * from it. Where a service hands work to the player's thread, the test lets frames pass with
 * App.Frames before it asserts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Talneto.BaselineZ.Geology.MRTK.Tools;
using Talneto.BaselineZ.Geology.Unity.Serialization;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services.MovementService;
using Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    public class PlatformServicesTests
    {
        [Fact]
        public void UnitSystem_ShowsAndConvertsInTheChosenSystem()
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            var units = new UnitSystemService(UnityThreadHelperService.Instance);
            // In the starting system a depth of 2 shows as "2.0 m".
            Assert.Equal("2.0 m", units.ToDisplayString(2f, "Depth"));
            App.Frames(1); // the starting system's change, queued when this is not the player's thread

            var changes = new List<string>();
            units.UnitSystemChanged += (_, e) => changes.Add(e.UnitSystemName);
            units.UnitSystemName = "Field";
            // The change event and the new units are expected once a frame has passed.
            App.Frames(1);
            // In the Field system 2 m is 2 / 0.3048 ≈ 6.5617 ft, shown to one decimal as "6.6 ft";
            // converting 6.5616798 ft back gives 2.0 to four places.
            Assert.Equal("6.6 ft", units.ToDisplayString(2f, "Depth"));
            Assert.Equal(2.0, units.ToSIValue(6.5616798f, "Depth"), 4);
            // Only the change to Field reaches the handler, which subscribed after the starting
            // change had been handled.
            Assert.Equal(new[] { "Field" }, changes);
        }

        [Fact]
        public void UnitSystem_KeepsValuesOfUnknownTemplates_AndIgnoresUnknownSystems()
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            var units = new UnitSystemService(UnityThreadHelperService.Instance) { UnitSystemName = "SI" };
            // In SI the Angle template shows 90 as π/2 ≈ 1.571 rad.
            Assert.Equal("1.571 rad", units.ToDisplayString(90f, "Angle"));
            // An unknown template keeps the value, rounds it to one decimal and adds no unit: 2.46
            // gives "2.5".
            Assert.Equal("2.5", units.ToDisplayString(2.46f, "No such template"));

            units.UnitSystemName = "Imperial";
            // An unknown system name is ignored, so SI stays; Reset then goes back to Metric.
            Assert.Equal("SI", units.UnitSystemName);
            units.Reset();
            Assert.Equal("Metric", units.UnitSystemName);
        }

        [Fact]
        public void ToolService_TogglesToolsWithAnEvent_AndForgetsThemWhenTheProjectCloses()
        {
            var tools = new ToolService();
            ToolEventArgs raised = null;
            tools.ToolChanged += (_, e) => raised = e;
            // Toggling on raises ToolChanged with the tool's type and its new state, and records
            // that state.
            tools.ToggleTool<WellCoreTableTool>(true);

            Assert.Equal(typeof(WellCoreTableTool), raised.ToolToActivate);
            Assert.True(raised.State);
            Assert.True(tools.GetToolState(typeof(WellCoreTableTool)));
            // Closing the project drops the recorded tool state.
            tools.OnProjectClose();
            Assert.False(tools.GetToolState(typeof(WellCoreTableTool)));
        }

        [Fact]
        public void PointerService_TakesTheTemplate_WithACustomSpriteInstead()
        {
            var template = ScriptableObject.CreateInstance<PointerGraphicTemplate>();
            // Host.Scenes.Set fills the template's private text and sprite fields.
            Host.Scenes.Set(template, "m_text", "Pick a well");
            Host.Scenes.Set(template, "m_sprite", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
            var custom = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            var pointer = new PointerService();
            var shown = new List<PointerInfo>();
            pointer.PointerGraphicChangeRequested += shown.Add;

            // With a custom sprite that sprite is shown, while the text still comes from the
            // template; without one, the template's own sprite is shown.
            pointer.RequestPointerChange(template, custom);
            pointer.RequestPointerChange(template);
            Assert.Equal("Pick a well", shown[0].Text);
            Assert.Same(custom, shown[0].Image);
            Assert.Same(template.Sprite, shown[1].Image);
        }

        [Fact]
        public void PlacementService_AnchorsTheSharedSpace_OnlyWhenTheRoomIsLoaded()
        {
            App.Start();
            var placement = App.Get<PlacementService>();
            int placed = 0;
            placement.OnRoomPlaced += () => placed++;
            placement.Position = new Vector3(1, 2, 3);
            placement.TriggerFirstPlacement();
            // Before the room scene is loaded, anchoring leaves placement under way.
            placement.AnchorSpace3D();
            Assert.True(placement.IsPlacing);

            // With the room scene loaded, AnchorSpace3D ends placement, raises OnRoomPlaced once
            // and moves Space3D to the position set earlier.
            SceneManager.LoadScene(ApplicationConstants.RoomScene, LoadSceneMode.Additive);
            placement.AnchorSpace3D();
            Assert.False(placement.IsPlacing);
            Assert.Equal(1, placed);
            Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Space3D").transform.position);
        }

        [Fact]
        public void ProgressMonitor_FollowsLoading()
        {
            App.Start();
            var progress = App.Get<IProgressMonitorService>();
            var types = new List<ProgressType>();
            var values = new List<float>();
            progress.ProgressTypeUpdated += types.Add;
            progress.ProgressUpdated += values.Add;
            progress.StartLoading();
            progress.ProgressUpdate(0.5f);
            progress.StopLoading();
            App.Frames(1);

            // StartLoading and StopLoading each report one progress type, and ProgressUpdate
            // reports its value.
            Assert.Equal(new[] { ProgressType.LOADING, ProgressType.SETTINGUP }, types);
            Assert.Equal(new[] { 0.5f }, values);
        }

        [Fact]
        public void Permissions_AreRefused_WithoutACloudProjectOrForADemo()
        {
            App.Start(true);
            var permissions = App.Get<UserProjectPermissionsService>();
            // With no cloud project selected neither permission is granted.
            Assert.False(permissions.HasPresentationCreationPermission());
            Assert.False(permissions.CanSave());
            // A demo project with an empty participant list still cannot be saved.
            App.Get<IProjectService>().SelectProject(new Talneto.BaselineZ.Platform.Core.Cloud.Api.Models.ProjectModel
            {
                IsDemo = true,
                Participants = new Talneto.BaselineZ.Platform.Core.Cloud.Api.Models.ProjectMemberModel[0]
            });
            Assert.False(permissions.CanSave());
        }

        [Fact]
        public void ResetService_ResetsAViewModelThroughTheCommandBus()
        {
            App.OpenNorthField();
            var viewModel = App.Get<IProjectService>().ProjectViewModel.GetViewModel("nf-h1");
            var horizon = (Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels.HorizonViewModel)viewModel;
            // Hiding the horizon gives the reset a change to take back.
            horizon.ActiveSelf = false;

            App.Get<IResetService>().ResetViewModel(viewModel);
            Assert.True(horizon.ActiveSelf);

            // An information point has no defaults: its reset is skipped, not failed.
            var point = App.Wait(App.Get<InformationPointService>().SpawnInformationPoint("point-r", "nf-w1", Vector3.up, 0f));
            var errors = new List<string>();
            // Collects only error-level log messages while the point's view model is reset.
            Application.LogCallback onLog = (message, _, type) => { if (type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += onLog;
            App.Get<IResetService>().ResetViewModel(App.Get<IProjectService>().ProjectViewModel.GetViewModel(point.ItemId));
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
        }

        [Fact]
        public void MovementService_MovesThroughTheObjectsMover_UntilTheMoveEnds()
        {
            var movement = new MovementService();
            var mover = new GameObject("Mover").AddComponent<MoverBase>();
            var points = new List<Vector3>();
            mover.StartMove += (_, e) => points.Add(e.Point);
            mover.Moving += (_, e) => points.Add(e.Point);
            mover.EndMove += (_, e) => points.Add(e.Point);

            // An object without a MoverBase cannot be moved, so Start returns false.
            Assert.False(movement.Start(new GameObject("Plain"), Vector3.zero));
            Assert.True(movement.Start(mover.gameObject, Vector3.one));
            Assert.True(movement.Move(Vector3.up));
            Assert.True(movement.End(Vector3.right));
            // After End no move is in progress, so Move returns false and adds no point.
            Assert.False(movement.Move(Vector3.left));
            // Start, Move and End each passed their point to the mover's matching event.
            Assert.Equal(new[] { Vector3.one, Vector3.up, Vector3.right }, points);
        }

        [Fact]
        public void MovementService_RaisesPropertyChangedOnlyOnChange_AndRestoresItsState()
        {
            var movement = new MovementService();
            var changed = new List<string>();
            movement.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            movement.ObjectMovement = true;
            // The repeated value raises nothing; Reset and ConvertBack each raise one more, three
            // events in all.
            movement.ObjectMovement = true;
            // Convert writes the service's state into the DTO, which ConvertBack restores after
            // Reset has changed it.
            var dto = (MovementServiceDto)movement.Convert(new MovementServiceDto());
            movement.Reset();
            movement.ConvertBack(dto);

            Assert.True(movement.ObjectMovement);
            Assert.Equal(new[] { "ObjectMovement", "ObjectMovement", "ObjectMovement" }, changed);
        }

        [Fact]
        public void DebugService_SendsEachMessage_ButNotItsReset()
        {
            var debug = new DebugService();
            var sent = new List<string>();
            debug.SendMessage += (_, e) => sent.Add(e.Message);
            debug.Message = "hello";
            // Setting the same message again still sends it, so sending does not depend on the
            // value changing.
            debug.Message = "hello";
            // ResetToDefaults clears Message without sending it.
            debug.ResetToDefaults();
            Assert.Equal(new[] { "hello", "hello" }, sent);
            Assert.Equal(string.Empty, debug.Message);
        }

        [Fact]
        public void TextureService_LoadsAnImageFile_AndGivesNullForAMissingOne()
        {
            // The file name without its extension becomes the texture's name.
            var path = Path.Combine(Path.GetTempPath(), "texture-test.png");
            var png = new byte[32];
            new byte[] { 0x89, 0x50, 0x4E, 0x47 }.CopyTo(png, 0);
            png[19] = 3;
            png[23] = 2;
            File.WriteAllBytes(path, png);

            var texture = App.Wait(TextureService.LoadTextureAsync(path));
            Assert.Equal((3, 2), (texture.width, texture.height));
            Assert.Equal("texture-test", texture.name);
            // A missing file with 0 retries gives null rather than throwing.
            Assert.Null(App.Wait(TextureService.LoadTextureAsyncRetry(path + ".missing", 0)));
        }

        [Fact]
        public void TextureService_ClearDestroysEveryTexture_AndBytesThatAreNoImageGiveNull()
        {
            App.Start();
            var textures = new[] { TextureService.CreateTexture2D(1, 1), TextureService.CreateTexture2D(1, 1), TextureService.CreateTexture2D(1, 1) };
            // Clear destroys every texture made through the service; Unity's == reports a
            // destroyed object as null.
            TextureService.Clear();
            Assert.All(textures, texture => Assert.True(texture == null));
            // Bytes that are not an image load as null.
            Assert.Null(App.Wait(TextureService.AsyncImageLoaderLoad(new byte[] { 1, 2, 3 })));
        }

        [Fact]
        public void ThreadHelper_RunsOtherThreadsWork_InTheNextUpdate_AndOneHeavyOperationAFrame()
        {
            var helper = UnityThreadHelperService.Instance;
            int ranOn = -1;
            // From a worker thread EnsureMainThread only queues the action, so it has not run when
            // the thread ends.
            var worker = new Thread(() => helper.EnsureMainThread(() => ranOn = Thread.CurrentThread.ManagedThreadId));
            worker.Start();
            worker.Join();
            Assert.Equal(-1, ranOn);

            var order = new List<int>();
            helper.QueueHeavyOperationsAwaitable(() => { order.Add(Time.frameCount); return System.Threading.Tasks.Task.CompletedTask; });
            helper.QueueHeavyOperationsAwaitable(() => { order.Add(Time.frameCount); return System.Threading.Tasks.Task.CompletedTask; });
            // Within two frames the queued action runs on the player's thread, and the two heavy
            // operations run one frame apart.
            App.Frames(2);
            Assert.NotEqual(-1, ranOn);
            Assert.NotEqual(worker.ManagedThreadId, ranOn);
            Assert.Equal(order[0] + 1, order[1]);
        }

        [Fact]
        public void InformationPoints_SpawnOnTheirOwner_AsUserGeneratedPoints()
        {
            App.OpenNorthField();
            var projectService = App.Get<IProjectService>();
            var service = new InformationPointService(projectService, UnityThreadHelperService.Instance);
            // A point spawned on nf-w1 is made in the UserGenerated category.
            var point = App.Wait(service.SpawnInformationPoint("point-1", "nf-w1", Vector3.up, 0f));

            Assert.Equal("UserGenerated", point.Category);
            var viewModel = Assert.IsType<InformationPointViewModel>(projectService.ProjectViewModel.GetViewModel("point-1"));
            var marker = App.Wait(projectService.GameObjectLookUp.GetGameObjectWithViewModelAsync(viewModel));
            // The marker object found for the point's view model carries a connection back to that
            // same view model.
            Assert.Same(viewModel, marker.GetComponent<InformationPointViewModelConnection>().ViewModel);
        }
    }
}
