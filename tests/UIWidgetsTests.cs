/*
 * Checks small UI and utility components one at a time. Each is built on a fresh GameObject or
 * hooked into Unity's logging and quit events, and App.Frames advances frames where timing
 * matters.
 */
using System.Collections.Generic;
using Assets.UserReporting.Scripts.Plugin;
using RootMotion.Demos;
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.UI.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class UIWidgetsTests
    {
        /// <summary>
        /// Records each log message as its log type and text, so assertions can match the formatted
        /// string.
        /// </summary>
        private class Listener : ILogListener
        {
            public readonly List<string> Messages = new List<string>();

            public void ReceiveLogMessage(string logString, string stackTrace, LogType logType) => Messages.Add($"{logType}: {logString}");
        }

        [Fact]
        public void LoadingBar_ShowsThePercentage()
        {
            var go = new GameObject("Bar");
            // Kept inactive until both references are set, so the bar's startup code sees them. It
            // is expected to show 0 % once enabled.
            go.SetActive(false);
            var bar = go.AddComponent<UILoadingBar>();
            bar.LoadingImage = go.AddComponent<Image>();
            bar.LoadingText = new GameObject("Text").AddComponent<TextMeshProUGUI>();
            go.SetActive(true);
            Assert.Equal("0 %", bar.LoadingText.text);

            // Progress is a percentage: 42.37 fills 0.4237 of the image and is shown rounded to
            // one decimal as 42.4 %.
            bar.SetProgress(42.37f);
            Assert.Equal(0.4237f, bar.LoadingImage.fillAmount, 4);
            Assert.Equal("42.4 %", bar.LoadingText.text);
        }

        [Fact]
        public void ProgressText_GrowsInAfterTheDelay_AndHidesOnceShrunk()
        {
            var settings = ScriptableObject.CreateInstance<AnimationSettings>();
            var container = new DiContainer();
            container.Bind<AnimationSettings>().FromInstance(settings);
            var progress = new GameObject("Progress").AddComponent<UIProgressText>();
            progress.Text = progress.gameObject.AddComponent<TextMeshProUGUI>();
            // Injection supplies the animation settings from the local container, and no app is
            // started here.
            container.Inject(progress);

            progress.SetText("Loading");
            progress.Show();
            // After 5 frames the text is still flat because of the start delay. The 60 frames
            // after that complete the grow to full height.
            App.Frames(5);
            Assert.Equal(0f, progress.transform.localScale.y);
            App.Frames(60);
            Assert.Equal(1f, progress.transform.localScale.y);

            progress.Hide();
            // Once it has shrunk back, the object is deactivated.
            App.Frames(30);
            Assert.False(progress.gameObject.activeSelf);
        }

        [Fact]
        public void EnsureNotNan_RepairsOnlyTheNaNAxes()
        {
            var go = new GameObject("Panel", typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            var repair = go.AddComponent<EnsureNotNan>();
            repair.anchorPos = new Vector2(5, 6);
            repair.sizeDelta = new Vector2(7, 8);
            // Worked case: only x of the position and y of the size are NaN, so those become 5 and
            // 8, while the 2 and the 3 stay.
            rect.anchoredPosition = new Vector2(float.NaN, 2);
            rect.sizeDelta = new Vector2(3, float.NaN);
            repair.Update();
            Assert.Equal(new Vector2(5, 2), rect.anchoredPosition);
            Assert.Equal(new Vector2(3, 8), rect.sizeDelta);
        }

        [Fact]
        public void LogDispatcher_PassesLogMessagesOn()
        {
            var listener = new Listener();
            LogDispatcher.Register(listener);
            Debug.LogWarning("careful");
            Assert.Contains("Warning: careful", listener.Messages);
        }

        [Fact]
        public void ApplicationQuit_AsksToQuitOnEscape()
        {
            int asked = 0;
            // Returning false cancels the quit, and the counter shows that Escape triggered
            // exactly one request.
            System.Func<bool> refuse = () => { asked++; return false; };
            Application.wantsToQuit += refuse;
            new GameObject("Quit").AddComponent<ApplicationQuit>();
            App.Frames(1);
            Input.Press(KeyCode.Escape);
            App.Frames(1);
            Application.wantsToQuit -= refuse;

            Assert.Equal(1, asked);
            Assert.False(Application.QuitRequested);
        }
    }
}
