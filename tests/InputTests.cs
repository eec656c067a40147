/*
 * Exercises the app's input paths end to end through scripted commands: the numeric and letter
 * keypads that open beside fields, the requester that opens the letter keypad for one application
 * type, speech to text and its hand-off of the voice recorder, text to speech, and the AI
 * assistant panel. Most tests sign in, drive the scene with App.Run command strings and read
 * results back through GameObject.Find paths, so they depend on the scene's object names. Private
 * helpers hold the shared paths and read field text, the assistant's boxes and whether the speaker
 * is talking.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Meta.WitAi.TTS.Utilities;
using Photon.Voice.Unity;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.InputSystems.Numerical;
using Talneto.BaselineZHead.Systems.Modeling.ModelingMenu;
using Talneto.BaselineZPlatform.Systems.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class InputTests
    {
        /// <summary>
        /// Prefix of a click on a numeric keypad key; the key's name is appended, as in Numeric +
        /// "Dot".
        /// </summary>
        private const string Numeric = "click NumericKeypad/Panel/";
        private const string Boxes = "AIAssistant/Boxes";
        private const string Radius = "ModelingPanel/Content/GeoTargets/Circular/Radius";

        /// <summary>
        /// GameObject.Find returns null when nothing has that path, so a missing field ends in a
        /// NullReferenceException here rather than in a failed assertion.
        /// </summary>
        private static string Field(string path) => GameObject.Find(path).GetComponent<TMP_InputField>().text;

        /// <summary>Signs in, opens North Field and, behind the licence check, the modelling panel at a circular geo target's sizes.</summary>
        private static void OpenCircularTarget()
        {
            App.SignIn();
            App.Run("open North Field", "gesture right PalmUp on", "wait 1", "call HandMenu/Panel/Right/Modeling ModelingToolsButton.OnToggleClick");
            App.Until("ModelingPanel/Content/Tabs");
            // Dropdown options are named "Item N: Label"; the circular shape is the one whose
            // Radius field the numeric keypad tests type into.
            App.Run("click ModelingPanel/Content/Tabs/GeoTargets", "click ModelingPanel/Content/GeoTargets/Shape",
                "click ModelingPanel/Content/GeoTargets/Shape/Dropdown List/Item 2: Circular");
        }

        /// <summary>
        /// Texts of every TMP_Text under the Boxes object, in hierarchy order; the assistant tests
        /// read them as a speaker label followed by that speaker's message.
        /// </summary>
        private static string[] BoxTexts() => GameObject.Find(Boxes).GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();

        private static bool Speaking => GameObject.Find("Speech").GetComponent<TTSSpeaker>().IsSpeaking;

        [Fact]
        public void NumericKeypad_OpensBesideAModelingField_TypesANegativeDecimal_AndDoneHandsItBack()
        {
            // Fixes the culture so that the text "-12.5" and its value do not depend on the
            // machine's settings.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            OpenCircularTarget();
            var field = GameObject.Find(Radius).GetComponent<ModelingInputField>();

            App.Run("click " + Radius);
            // The keypad is expected to appear 0.3 units to the right of the field's world
            // position.
            Assert.Equal(field.transform.position + Vector3.right * 0.3f, GameObject.Find("NumericKeypad").transform.position);
            Assert.Equal(string.Empty, Field(Radius));
            // Trace: Minus gives "-", then "-1", "-12", "-12." and "-12.5"; the second Dot is
            // expected to be ignored because the text already holds one.
            App.Run(Numeric + "Minus", Numeric + "1", Numeric + "2", Numeric + "Dot", Numeric + "5", Numeric + "Dot");
            Assert.Equal("-12.5", Field(Radius));

            App.Run(Numeric + "Done");
            // Done commits the text, so the field's SI value becomes -12.5 and the keypad's panel
            // is gone.
            Assert.Equal(-12.5f, field.GetSIValue());
            Assert.Null(GameObject.Find("NumericKeypad/Panel"));
        }

        [Fact]
        public void NumericKeypad_MinusTogglesTheLeadingSign_BackspaceRemovesTheLastCharacter()
        {
            OpenCircularTarget();
            // Backspace on the empty field changes nothing, 4 gives "4", and Minus puts the sign
            // in front instead of appending it, giving "-4".
            App.Run("click " + Radius, Numeric + "Backspace", Numeric + "4", Numeric + "Minus");
            Assert.Equal("-4", Field(Radius));
            // Minus again removes the sign ("4"), 7 gives "47", and Backspace drops the 7, leaving
            // "4".
            App.Run(Numeric + "Minus", Numeric + "7", Numeric + "Backspace");
            Assert.Equal("4", Field(Radius));
        }

        [Fact]
        public void LetterKeypad_OpensBelowItsField_AndTypesAName()
        {
            App.SignIn();
            App.Run("click InputFields/Name");
            // The letter keypad opens 0.3 units below its field, whereas the numeric one opens to
            // the right.
            Assert.Equal(GameObject.Find("InputFields/Name").transform.position + Vector3.down * 0.3f, GameObject.Find("LetterKeypad").transform.position);
            // Trace: N, F and Space give "NF ", X gives "NF X", Backspace removes the X, and B
            // gives "NF B".
            App.Run("click LetterKeypad/Panel/N", "click LetterKeypad/Panel/F", "click LetterKeypad/Panel/Space", "click LetterKeypad/Panel/X",
                "click LetterKeypad/Panel/Backspace", "click LetterKeypad/Panel/B", "click LetterKeypad/Panel/Done");
            Assert.Equal("NF B", Field("InputFields/Name"));
            Assert.Null(GameObject.Find("LetterKeypad/Panel"));
        }

        [Fact]
        public void LetterKeypad_OpensAgain_WhenItsFieldIsClickedAfterDone()
        {
            App.SignIn();
            // After the second Done the field holds only "B", not "NB", so the reopened keypad
            // does not carry on from the first session's "N".
            App.Run("click InputFields/Name", "click LetterKeypad/Panel/N", "click LetterKeypad/Panel/Done",
                "click InputFields/Name", "click LetterKeypad/Panel/B", "click LetterKeypad/Panel/Done");
            Assert.Equal("B", Field("InputFields/Name"));
        }

        /// <summary>A name field whose requester asks for the keypad only on Igloo, in the room of the app type.</summary>
        [Theory]
        [InlineData(ApplicationType.HEAD, false)]
        [InlineData(ApplicationType.Igloo, true)]
        public void LetterInputPanelRequester_OnlyOnIgloo_OpensTheKeypadOnlyThere(ApplicationType type, bool opens)
        {
            App.SignIn();
            // A child of the scene's container, so the ApplicationType bound here reaches only
            // what this container injects.
            var container = new DiContainer(Object.FindObjectOfType<SceneContext>().Container);
            container.Bind<ApplicationType>().FromInstance(type);
            var go = new GameObject("Field", typeof(RectTransform));
            // Kept inactive so the requester's Awake and OnEnable do not run before its private
            // fields are set and its dependencies injected; activating it afterwards starts them.
            go.SetActive(false);
            var requester = go.AddComponent<LetterInputPanelRequester>();
            // Host.Scenes.Set writes the requester's private fields by name, here the field it
            // serves and the flag that limits it to one application type.
            Host.Scenes.Set(requester, "m_inputfield", go.AddComponent<TMP_InputField>());
            Host.Scenes.Set(requester, "m_onlyShowOnIgloo", true);
            container.Inject(requester);
            go.SetActive(true);

            App.Run("click Field");
            // The keypad panel exists after the click only for the application type marked as
            // opening it.
            Assert.Equal(opens, GameObject.Find("LetterKeypad/Panel") != null);
        }

        [Fact]
        public void SpeechToText_ReportsEachTranscription_UntilStopped()
        {
            App.SignIn();
            var texts = new List<string>();
            var input = App.Get<IInputService>();
            // texts.Add is the callback, so every transcription reported is recorded in order.
            input.RequestSpeechToText(texts.Add);
            App.Run("say show the wells", "frames 4");
            // Over four frames the callback gets growing partial results, and the last text
            // arrives twice.
            Assert.Equal(new[] { "show", "show the", "show the wells", "show the wells" }, texts);

            input.StopSpeechToText();
            App.Run("say hide them", "frames 4");
            // After StopSpeechToText nothing more is reported, so the count stays at the four from
            // before.
            Assert.Equal(4, texts.Count);
        }

        [Fact]
        public void SpeechToText_SeparatesUtterances_AndGivesTheRecorderBack()
        {
            App.SignIn();
            var recorder = GameObject.Find("Voice").GetComponent<Recorder>();
            recorder.StartRecording();
            string text = null;
            var input = App.Get<IInputService>();
            input.RequestSpeechToText(t => text = t);
            // Requesting speech to text is expected to stop the recording Recorder, and stopping
            // speech to text to start it again.
            Assert.False(recorder.IsRecording);

            App.Run("say one", "frames 3", "say two words");
            // Utterances are joined with a blank line; three frames after "say two words" only
            // "two" has arrived, and two more frames complete it.
            Assert.Equal("one\n\ntwo", text);
            App.Run("frames 2");
            Assert.Equal("one\n\ntwo words", text);
            input.StopSpeechToText();
            Assert.True(recorder.IsRecording);
        }

        [Fact]
        public void TextToSpeech_SpeaksTheSentences_UntilCancelled_AndATextAskedWhileSpeakingAfterThem()
        {
            App.SignIn();
            var input = App.Get<IInputService>();
            input.RequestTextToSpeech("The well is deep. Is it?");
            App.Run("wait 1");
            Assert.True(Speaking);
            input.RequestTextToSpeechCancel();
            App.Run("frames 1");
            // Cancelling stops the speaker within one frame.
            Assert.False(Speaking);

            // A text asked for while the speaker talks is spoken after it.
            var said = new List<string>();
            // The speaker's output is observed through Unity's log; the handler is removed before
            // asserting so it does not outlive the test.
            Application.LogCallback log = (text, stack, type) => said.Add(text);
            Application.logMessageReceived += log;
            input.RequestTextToSpeech("Deep.");
            App.Run("frames 2");
            // Asked two frames after "Deep.", while that text is still being spoken, so "Dry" is
            // expected to wait and be spoken after it.
            input.RequestTextToSpeech("Dry.");
            App.Run("wait 1");
            Application.logMessageReceived -= log;
            Assert.Contains(said, text => text.StartsWith("Speaker says \"Dry\""));
        }

        [Fact]
        public void AIAssistant_AsksTheProjectsAssistant_ShowsAndSpeaksTheAnswer_AndCancelDropsAHalfQuestion()
        {
            App.SignIn();
            // Value 1 of the Type dropdown is its second option, the project's assistant; the
            // spoken question then shows as the first two boxes.
            App.Run("open West Ridge", "wait 1", "call AIAssistant/Type TMP_Dropdown.set_value 1", "click AIAssistant/Voice",
                "click AIAssistant/Record", "say where is WR-1", "frames 5");
            Assert.Equal(new[] { "You:", "where is WR-1" }, BoxTexts());

            // A second click on Record ends the question and sends it; the answer fills a fourth
            // box once it arrives.
            App.Run("click AIAssistant/Record");
            Player.RunUntil(() => BoxTexts().Length == 4 && BoxTexts()[3].Length > 0, 10f);
            Assert.Equal(new[] { "You:", "where is WR-1", "Assistant Assistant:", "You asked: where is WR-1. This is the assistant west-ridge-geology." }, BoxTexts());
            App.Run("frames 2");
            Assert.True(Speaking);

            // A question recorded and then cancelled adds no boxes, and the answer being spoken
            // stops.
            App.Run("click AIAssistant/Record", "say never mind", "frames 3", "click AIAssistant/Cancel", "frames 1");
            Assert.Equal(4, BoxTexts().Length);
            Assert.False(Speaking);
        }

        [Fact]
        public void AIAssistant_RecordsAgain_AfterTheServerFailedToAnswer()
        {
            // A cloud test server on a free port; disposing it after the first question makes the
            // request for an answer fail.
            var server = TestCloud.Start(TestCloud.FreePort(), false);
            TestCloud.AddAccount(server.Url, "123456");
            App.Run("open West Ridge", "wait 1", "click AIAssistant/Record", "say hello", "frames 3");
            server.Dispose();
            // The first click ends the question the stopped server cannot answer; the second must
            // start recording again, so "again" ends up as the last box.
            App.Run("click AIAssistant/Record", "wait 1", "click AIAssistant/Record", "say again", "frames 3");
            Assert.Equal("again", BoxTexts().Last());
        }

        [Fact]
        public void AIAssistant_OffersTheProjectsAssistantOnlyWithAKey_AndClearsTheBoxesOnClose()
        {
            App.SignIn();
            var types = GameObject.Find("AIAssistant/Type").GetComponent<TMP_Dropdown>();
            App.Run("open West Ridge", "wait 1", "call AIAssistant/Type TMP_Dropdown.set_value 1", "click AIAssistant/Record", "say hello", "frames 3");
            // With West Ridge open the dropdown offers the project's assistant beside the default
            // one.
            Assert.Equal(new[] { "Default", "Assistant" }, types.options.Select(o => o.text));

            App.Run("open North Field", "wait 1");
            // Opening North Field leaves only Default, resets the caption to it and empties the
            // boxes.
            Assert.Equal(new[] { "Default" }, types.options.Select(o => o.text));
            Assert.Equal("Default", types.captionText.text);
            Assert.Empty(BoxTexts());
        }
    }
}
