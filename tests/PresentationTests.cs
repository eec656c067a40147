/*
 * Drives the presentation feature end to end through scripted app commands, checking both the
 * IPresentationSetupService state and scene objects found by hierarchy path. Paths are built from
 * the Panels prefix, so a renamed panel affects many tests at once. Two entry helpers set up the
 * roles. OpenCoastalSurvey opens a demo as its audience and waits for the spectator panel.
 * EditWestRidge opens the cloud project and enters the story editor as presenter. Commands passed
 * to either helper run only after that setup, so a test can chain its actions into one call.
 */
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class PresentationTests
    {
        /// <summary>
        /// Hierarchy path prefix ending in a slash, so constants and tests append child names
        /// directly; Creator and Overview build on it.
        /// </summary>
        private const string Panels = "PCCanvas/UI/Presentation/Panels/";
        private const string Creator = Panels + "Creator/";
        private const string Overview = Panels + "Overview/Panel/Steps/Content";

        /// <summary>
        /// Expression-bodied, so each access asks App for the service again rather than holding one
        /// instance.
        /// </summary>
        private static IPresentationSetupService Presentation => App.Get<IPresentationSetupService>();

        /// <summary>
        /// GameObject.Find returns only active objects, so this is true only when the object and
        /// all its parents are active. That is how the tests tell a shown panel from a hidden one.
        /// </summary>
        private static bool Shown(string path) => GameObject.Find(path) != null;

        /// <summary>
        /// Searches only under the Coastal Survey root, so it needs that demo open; a name with no
        /// slash matches direct children only.
        /// </summary>
        private static Transform Item(string name) => GameObject.Find("Space3D/Coastal Survey").transform.Find(name);

        /// <summary>Opens the project with the presentation of the Coastal Survey demo, whose audience the user is.</summary>
        private static void OpenCoastalSurvey(params string[] commands)
        {
            App.SignIn();
            App.Run("open Coastal Survey");
            // Blocks until the spectator panel exists, so the caller's commands run only once the
            // audience view is up.
            App.Until(Panels + "Spectator");
            App.Run(commands);
        }

        /// <summary>Opens the cloud project and enters the story editor behind its licence check, as an inspector button would.</summary>
        private static void EditWestRidge(params string[] commands)
        {
            App.Run("open West Ridge");
            // Waits until the service reports its room states initialized before the hand menu is
            // raised.
            Player.RunUntil(() => Presentation.IsRoomStatesInitialized);
            // Raises the right wrist menu with the palm-up gesture and invokes the toggle method
            // through a call command instead of a click, since the StoryCreator content stays
            // hidden.
            App.Run("gesture right PalmUp on", "wait 1", "call HandMenu/Panel/Right/StoryCreator StoryCreatorToggle.ToggleStoryMode", "wait 0.5");
            App.Run(commands);
        }

        /// <summary>Clicks the button of a row of the overview, whose rows share one name.</summary>
        private static void ClickRow(int index, string button)
        {
            // Every row carries the same name, so a path lookup would reach only one; the row is
            // picked by child index and the button found under it by a relative path such as Step
            // or Chapter/Collapse.
            var target = GameObject.Find(Overview).transform.GetChild(index).Find(button).gameObject;
            // Sends the click straight to the object's pointer click handler, with no raycast, so
            // nothing overlapping the row can intercept it.
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // One frame lets the click take effect before the caller asserts.
            App.Frames(1);
        }

        /// <summary>
        /// Texts come back in hierarchy order, which here is row order, with chapters and steps
        /// interleaved.
        /// </summary>
        private static string[] OverviewTitles() => GameObject.Find(Overview).GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();

        [Fact]
        public void Roles_ShowTheirPanels_AndTheToggleTurnsThePresenterIntoASpectator()
        {
            App.SignIn();
            EditWestRidge();
            // After entering the editor the role is presenter, the creator steps are shown and the
            // spectator panel is not.
            Assert.Equal(PresentationRole.Presenter, Presentation.SelectedPresentationRole);
            Assert.True(Shown(Creator + "Steps"));
            Assert.False(Shown(Panels + "Spectator"));

            // The presenter toggle switches the role to spectator, hiding the creator panel and
            // the spectator toggle.
            App.Run($"click {Panels}PresenterToggle", "wait 0.5");
            Assert.Equal(PresentationRole.Spectator, Presentation.SelectedPresentationRole);
            Assert.True(Shown(Panels + "Spectator"));
            Assert.False(Shown(Panels + "Creator"));
            Assert.False(Shown(Panels + "SpectatorToggle"));

            // Opening another demo afterwards leaves the role as Individual, with the overview
            // shown instead of the spectator panel.
            App.Run("open North Field", "wait 0.5");
            Assert.Equal(PresentationRole.Individual, Presentation.SelectedPresentationRole);
            Assert.True(Shown(Panels + "Overview"));
            Assert.False(Shown(Panels + "Spectator"));
        }

        [Fact]
        public void StoryCreator_StaysHidden_AndACallBehindItAddsUpdatesAndDeletesSteps()
        {
            App.SignIn();
            EditWestRidge();
            // The creator content under the hand menu stays inactive even in story mode, which is
            // why EditWestRidge reaches the toggle through a call.
            Assert.False(Shown("HandMenu/Panel/Right/StoryCreator/Content"));

            // The well is hidden only while Update is clicked, so the step records it inactive;
            // after it is shown again, clicking the step restores the recorded state and hides it.
            App.Run($"click {Creator}Steps/Content/AddStep", "wait 0.5");
            var well = GameObject.Find("Space3D/West Ridge/WR-1");
            well.SetActive(false);
            App.Run($"click {Creator}Steps/Content/Step(Clone)/Update");
            well.SetActive(true);
            App.Run($"click {Creator}Steps/Content/Step(Clone)");
            Assert.False(well.activeSelf);

            App.Run($"click {Creator}Steps/Content/AddStep", "wait 0.5");
            // Two added steps are titled by position: number, a dash, then the title.
            Assert.Equal(new[] { "1 - Step", "2 - Step" }, GameObject.Find(Creator + "Steps/Content").GetComponentsInChildren<TMP_Text>().Select(t => t.text));
            // Both rows share the name Step(Clone); whichever one the path reaches is deleted, and
            // the single step left has number 1 in both the service and its title.
            App.Run($"click {Creator}Steps/Content/Step(Clone)/Delete", "wait 0.5");
            Assert.Equal("1", Assert.Single(Presentation.RoomStates).StepNumber_MultilevelFormat);
            Assert.Equal("1 - Step", GameObject.Find(Creator + "Steps/Content/Step(Clone)/Title").GetComponent<TMP_Text>().text);
        }

        [Fact]
        public void Clear_HeldDown_DeletesEveryStep()
        {
            App.SignIn();
            // Clear is held for 1.6 seconds before release, and that hold must empty the step
            // list.
            EditWestRidge($"click {Creator}Steps/Content/AddStep", "wait 0.5", $"hold {Creator}Clear", "wait 1.6", $"release {Creator}Clear");
            Assert.Empty(Presentation.RoomStates);
        }

        [Fact]
        public void Overview_ListsTheSteps_AStepButtonRestoresItsRoomState_AndCompletedStepsAreMarked()
        {
            OpenCoastalSurvey();
            Assert.True(Shown(Panels + "Spectator/Chapter/ImageArea/Image"));
            Assert.Equal(2, GameObject.Find(Panels + "Spectator/Chapter/ImageArea/Image").GetComponent<Image>().sprite.texture.width);

            // Opening the overview also shows the full-screen background, which the same button
            // removes at the end.
            App.Run($"click {Panels}Spectator/Overview", "wait 0.5");
            Assert.True(Shown("PCCanvas/Background"));
            var rows = GameObject.Find(Overview).transform;
            ClickRow(3, "Step");
            Assert.Equal(3, Presentation.SelectedStepIndex);
            Assert.Equal(new Vector3(1f, 2f, 1f), Item("Line 101").localScale);
            Assert.False(Item("Line 102").gameObject.activeSelf);
            Assert.Equal("Line 101", GameObject.Find(Panels + "Spectator/Step/Title").GetComponent<TMP_Text>().text);
            Assert.True(rows.GetChild(0).Find("Chapter/Done").gameObject.activeSelf);
            Assert.False(rows.GetChild(1).Find("Step/Done").gameObject.activeSelf);

            // A second click on Overview closes it along with its background.
            App.Run($"click {Panels}Spectator/Overview", "wait 1");
            Assert.False(Shown("PCCanvas/Background"));
        }

        [Fact]
        public void Shortcuts_NAndPeriodGoToTheNextStep_PAndCommaToThePrevious()
        {
            OpenCoastalSurvey("key N", "key N", "key Period");
            Assert.Equal(3, Presentation.SelectedStepIndex);
            Assert.Equal(new Vector3(1f, 2f, 1f), Item("Line 101").localScale);

            App.Run("key P", "key Comma");
            Assert.Equal(1, Presentation.SelectedStepIndex);
            Assert.False(Item("Coast Map").gameObject.activeSelf);
            Assert.Equal(Vector3.one, Item("Line 101").localScale);
        }

        [Fact]
        public void Sync_SavesThePresentationToTheCloud_AndRefreshReadsItBack_WithItsPublishAndControlsChoices()
        {
            // Runs a local test cloud on a free port with one registered account, so sync and
            // refresh go to it.
            using var server = TestCloud.Start(TestCloud.FreePort(), false);
            TestCloud.AddAccount(server.Url, "123456");
            // One step is added and both toggles set before syncing, so the saved copy has one
            // step, is published and has controls enabled.
            EditWestRidge($"click {Creator}Steps/Content/AddStep", $"click {Creator}Publish", $"click {Creator}EnableControls");
            Assert.Equal("Published", GameObject.Find(Creator + "Publish/Label").GetComponent<TMP_Text>().text);
            Assert.Equal("Sync", GameObject.Find(Creator + "Sync/Label").GetComponent<TMP_Text>().text);

            // Sync is invoked through its handler, and the test waits on the service's SyncState;
            // the label is checked afterwards.
            App.Run($"call {Creator}Sync SyncPresentationButton.OnButtonClicked");
            Player.RunUntil(() => Presentation.SyncState == SyncState.Synced);
            Assert.Equal("Synced", GameObject.Find(Creator + "Sync/Label").GetComponent<TMP_Text>().text);
            // Undoes all three choices locally, so the refresh below can bring them back only from
            // the cloud copy.
            App.Run($"click {Creator}Publish", $"click {Creator}EnableControls", $"click {Creator}Steps/Content/Step(Clone)/Delete");
            Assert.False(Presentation.DoEnableControls);
            Assert.Empty(Presentation.RoomStates);

            var icon = GameObject.Find(Creator + "Refresh/Icon").GetComponent<Image>();
            string iconWhileFetched = null;
            // The handler records the icon at the moment the fetched states arrive. It must be the
            // busy icon then and the refresh icon once loading ends.
            Presentation.RoomStatesInitialized += () => iconWhileFetched = icon.sprite.name;
            App.Run($"click {Creator}Refresh");
            Assert.True(Player.RunUntil(() => icon.sprite.name == "RefreshIcon"));
            Assert.Equal("BusyIcon", iconWhileFetched);
            Assert.Single(Presentation.RoomStates);
            Assert.True(Presentation.IsPresentationPublished);
            Assert.True(Presentation.DoEnableControls);
            // The check mark shows that the refreshed flag reaches the UI as well as the service.
            Assert.True(Shown(Creator + "EnableControls/Check"));
        }

        /// <summary>Steps made for the closed step editor, whose widgets have not woken, still show to the spectator.</summary>
        [Fact]
        public void Spectator_AfterTheStepEditorWasClosed_SeesTheFirstStep()
        {
            App.SignIn();
            // The editor is closed before the demo opens as spectator, and the chapter panel must
            // still appear.
            EditWestRidge($"click {Creator}Close", "wait 0.5", "open Coastal Survey");
            Assert.NotNull(App.Until(Panels + "Spectator/Chapter"));
        }

        [Fact]
        public void Finish_ClosesTheProjectOfAUserWhoMayNotEdit_AndExitClosesItToo()
        {
            // Finish unloads the project of a user who may not edit it, resets the role to None
            // and hides the Panels root. TrimEnd drops the trailing slash so Find targets Panels
            // itself.
            OpenCoastalSurvey($"click {Panels}Spectator/Finish", "wait 0.5");
            Assert.Null(App.Get<IProjectService>().Project);
            Assert.Equal(PresentationRole.None, Presentation.SelectedPresentationRole);
            Assert.False(Shown(Panels.TrimEnd('/')));

            // Reopens the demo to check that Exit closes the project as well.
            App.Run("open Coastal Survey");
            App.Until(Panels + "Spectator");
            App.Run($"click {Panels}Spectator/Exit", "wait 0.5");
            Assert.Null(App.Get<IProjectService>().Project);
        }

        [Fact]
        public void Chapters_NumberTheirSteps_AndCollapsingOneHidesItsSteps()
        {
            OpenCoastalSurvey($"click {Panels}Spectator/Overview", "wait 0.5");
            // Chapters take whole numbers and their steps take chapter.index, each listed under
            // its chapter.
            Assert.Equal(new[] { "1 - The coast", "1.1 - Survey area", "2 - Seismic lines", "2.1 - Line 101", "2.2 - Line 102" }, OverviewTitles());

            var rows = GameObject.Find(Overview).transform;
            // Collapsing the first chapter hides its step in row 1 but leaves row 3, a step of the
            // second chapter, visible.
            ClickRow(0, "Chapter/Collapse");
            Assert.False(rows.GetChild(1).gameObject.activeSelf);
            Assert.True(rows.GetChild(3).gameObject.activeSelf);

            // The list made again while a chapter is collapsed holds each step once.
            App.Run("open North Field", "open Coastal Survey");
            App.Until(Panels + "Spectator");
            App.Run($"click {Panels}Spectator/Overview", "wait 0.5");
            // Five is two chapter rows plus three step rows.
            Assert.Equal(5, GameObject.Find(Overview).transform.childCount);
        }
    }
}
