using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Vuplex.WebView;
using Zenject;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn
{
    public class WebViewSignIn : SignInWithPincode
    {
        [SerializeField] private CanvasWebViewPrefab m_canvasWebViewPrefab = null;
        [SerializeField] private GameObject m_webViewChild = null;

        /// <summary>
        /// Replaced at each TryStartLogin, so only the latest attempt's task can be completed by
        /// the URL handler.
        /// </summary>
        private TaskCompletionSource<string> m_codeSource = null;

        // ----- Unity keyboard (Oculus only) -----
        private bool m_useUnityKeyboard;
        /// <summary>
        /// Follows the web view's focus events and is true only while a text input has focus.
        /// </summary>
        private bool m_inputFieldFocused;
        private TouchScreenKeyboard m_keyboard;
        /// <summary>
        /// Last text known to match both the keyboard and the page field; Update compares against
        /// it so that only changes are sent.
        /// </summary>
        private string m_keyboardText = string.Empty;
        /// <summary>
        /// Negative infinity makes the first click/focus time difference infinite, so the
        /// one-second window fails until a real click or focus occurs.
        /// </summary>
        private float m_clickedTime = float.NegativeInfinity;
        private float m_fieldFocusedTime = float.NegativeInfinity;
        /// <summary>
        /// Seconds within which a click and a focus change count as one user action, in either
        /// order.
        /// </summary>
        private const float UserFocusWindow = 1f;
        private Vector2 m_clickedPoint;

        /// <summary>
        /// Returns '0' unless the active element has a value and the point, given as fractions of
        /// the viewport, hits that element, one of its descendants or a label bound to it. On a hit
        /// it returns '1' followed by the value. The doubled braces are string.Format escapes.
        /// </summary>
        private const string FocusedFieldAtPointScript =
            "(function(x,y){{var a=document.activeElement;if(!a||a.value===undefined)return '0';var e=document.elementFromPoint(x*window.innerWidth,y*window.innerHeight);var hit=e&&(e===a||a.contains(e)||(e.tagName==='LABEL'&&e.control===a));return hit?'1'+a.value:'0';}})({0},{1})";

        /// <summary>
        /// Sets the active element's value through its prototype's value setter when one exists. It
        /// then fires bubbling input and change events so the page's scripts see the new value.
        /// </summary>
        private const string SetFieldValueScript =
            "(function(v){{var e=document.activeElement;if(!e||e.value===undefined)return;var d=Object.getOwnPropertyDescriptor(Object.getPrototypeOf(e),'value');if(d&&d.set){{d.set.call(e,v);}}else{{e.value=v;}}e.dispatchEvent(new Event('input',{{bubbles:true}}));e.dispatchEvent(new Event('change',{{bubbles:true}}));}})({0})";

        public async void TryStartLogin(BaselineZServer server)
        {
            m_webViewChild.SetActive(false);

            // The one-millisecond delay makes the rest of the method continue asynchronously after
            // the view has been hidden.
            await Task.Delay(1);

            await m_canvasWebViewPrefab.WaitUntilInitialized();

            // UseUnityKeyboard returns early after its first run, so repeated attempts subscribe
            // its handlers only once.
            if (m_applicationType == ApplicationType.OCULUS)
                UseUnityKeyboard();

            m_codeSource = new TaskCompletionSource<string>();

            // The handler is removed before each add, here and in the login callback, so it is
            // attached once however many attempts ran; it removes itself when it fires.
            m_canvasWebViewPrefab.WebView.UrlChanged -= OnWebViewOnUrlChanged;
            m_canvasWebViewPrefab.WebView.UrlChanged += OnWebViewOnUrlChanged;

            m_webViewChild.SetActive(true);

            if ((await m_baselineZCloudService.ConnectToBaselineZ(server)) == ConnectResult.Success)
            {
                // The flag is true only for ARFOUNDATION.
                bool isDesktopBrowserFlow = m_applicationType == ApplicationType.ARFOUNDATION;

                if ((await m_baselineZCloudService.AuthorizationCodeLogin((uri) =>
                {
                    // The login service calls this with the authorization URL and awaits the
                    // returned task until the redirect supplies the code.
                    m_canvasWebViewPrefab.WebView.LoadUrl(uri.ToString());
                    m_canvasWebViewPrefab.WebView.UrlChanged -= OnWebViewOnUrlChanged;
                    m_canvasWebViewPrefab.WebView.UrlChanged += OnWebViewOnUrlChanged;
                    return m_codeSource.Task;
                }, isDesktopBrowserFlow)).Equals(SignInResult.Success))
                {
                    // Only a successful login leads to the pincode step.
                    NewAccountSelected();
                }
            }
        }

        private void UseUnityKeyboard()
        {
            if (m_useUnityKeyboard)
                return;

            m_useUnityKeyboard = true;

            // Prevent the prefab burning the first WebView tap on Android native keyboard binding.
            m_canvasWebViewPrefab.KeyboardEnabled = false;
            (m_canvasWebViewPrefab.WebView as IWithNativeOnScreenKeyboard)?.SetNativeOnScreenKeyboardEnabled(false);

            // Both events feed the click/focus pairing that decides when the keyboard opens.
            m_canvasWebViewPrefab.WebView.FocusedInputFieldChanged += OnFocusedInputFieldChanged;
            m_canvasWebViewPrefab.Clicked += OnWebViewClicked;
        }

        private void OnFocusedInputFieldChanged(object sender, FocusedInputFieldChangedEventArgs e)
        {
            // Any focus type other than Text, including no focus at all, closes the keyboard.
            m_inputFieldFocused = e.Type == FocusedInputFieldType.Text;

            if (!m_inputFieldFocused)
            {
                CloseKeyboard();
                return;
            }

            m_fieldFocusedTime = Time.unscaledTime;

            // Opens only if a click came less than a second before the focus. For example, a click
            // at 10.2 s and focus at 10.5 s gives 0.3, so the keyboard opens.
            if (m_fieldFocusedTime - m_clickedTime < UserFocusWindow)
                OpenKeyboard();
        }

        private void OnWebViewClicked(object sender, ClickedEventArgs e)
        {
            m_clickedTime = Time.unscaledTime;
            m_clickedPoint = e.Point;

            // Handles the reverse order, focus before click. The null check keeps a second
            // keyboard from opening when both events fire.
            if (m_inputFieldFocused && m_keyboard == null && m_clickedTime - m_fieldFocusedTime < UserFocusWindow)
                OpenKeyboard();
        }

        private async void OpenKeyboard()
        {
            try
            {
                // Read the text of the field that was actually clicked rather than document.activeElement,
                // which can still point at a previously focused input and would resurrect its old value.
                var script = string.Format(CultureInfo.InvariantCulture, FocusedFieldAtPointScript,
                    m_clickedPoint.x, m_clickedPoint.y);

                // The script result returns after a round trip, so the state may have changed
                // meanwhile; the checks below are made afterwards.
                var result = await m_canvasWebViewPrefab.WebView.ExecuteJavaScript(script);

                // Rechecks focus and component state, requires that no keyboard opened during the
                // await, and needs a '1' hit.
                if (!m_inputFieldFocused || !isActiveAndEnabled || m_keyboard != null || result == null || !result.StartsWith("1"))
                    return;

                // Strips the hit marker, leaving the field's current value to prefill the
                // keyboard.
                m_keyboardText = result.Substring(1);
                m_keyboard = TouchScreenKeyboard.Open(m_keyboardText, TouchScreenKeyboardType.Default, false, false, true, false);
            }
            catch (Exception exception)
            {
                // Because the method is async void, exceptions from the script call would
                // otherwise go unobserved, so they are logged here.
                Debug.LogException(exception);
            }
        }

        private void CloseKeyboard()
        {
            if (m_keyboard != null)
            {
                // Setting active to false dismisses the system keyboard, and clearing the
                // reference lets a new keyboard open later.
                m_keyboard.active = false;
                m_keyboard = null;
            }
        }

        private void Update()
        {
            if (m_keyboard == null || m_canvasWebViewPrefab.WebView == null)
                return;

            // A hidden web view closes the keyboard; TryStartLogin hides the view at the start of
            // each attempt.
            if (!m_webViewChild.activeInHierarchy)
            {
                CloseKeyboard();
                return;
            }

            // A null keyboard text is treated as empty.
            var text = m_keyboard.text ?? string.Empty;

            if (!string.Equals(text, m_keyboardText, StringComparison.Ordinal))
            {
                m_keyboardText = text;
                // The whole keyboard text replaces the field value on each change, and the
                // script's result isn't awaited.
                m_canvasWebViewPrefab.WebView.ExecuteJavaScript(string.Format(SetFieldValueScript, ToJavaScriptString(text)));
            }

            // Any of these three statuses ends the keyboard session, and the field is blurred so
            // the page's focus matches.
            if (m_keyboard.status == TouchScreenKeyboard.Status.Done || m_keyboard.status == TouchScreenKeyboard.Status.Canceled || m_keyboard.status == TouchScreenKeyboard.Status.LostFocus)
            {
                m_keyboard = null;
                m_inputFieldFocused = false;
                m_canvasWebViewPrefab.WebView.ExecuteJavaScript("document.activeElement && document.activeElement.blur()");
            }
        }

        private static string ToJavaScriptString(string text)
        {
            // Capacity covers the worst case: every character becomes a six-character escape, plus
            // the two quotes.
            var builder = new StringBuilder(text.Length * 6 + 2);
            builder.Append('"');

            foreach (var character in text)
            {
                if (char.IsLetterOrDigit(character) && character < 128)
                    builder.Append(character);
                else
                    builder.Append("\\u").Append(((int)character).ToString("x4"));
            }

            return builder.Append('"').ToString();
        }

        private void OnDisable()
        {
            // Disabling the component closes any open keyboard.
            CloseKeyboard();
        }

        private void OnDestroy()
        {
            // The click and focus handlers exist only if UseUnityKeyboard ran, and the prefab may
            // already have been destroyed.
            if (!m_useUnityKeyboard || m_canvasWebViewPrefab == null)
                return;

            m_canvasWebViewPrefab.Clicked -= OnWebViewClicked;

            var webView = m_canvasWebViewPrefab.WebView;

            // The focus handler is detached only from a web view that hasn't been disposed.
            if (webView != null && !webView.IsDisposed)
                webView.FocusedInputFieldChanged -= OnFocusedInputFieldChanged;
        }

        private void OnWebViewOnUrlChanged(object sender, UrlChangedEventArgs e)
        {
            if (e.Url.StartsWith("bzapp://") && m_codeSource.Task.Status == TaskStatus.WaitingForActivation)
            {
                var uri = new Uri(e.Url);
                NameValueCollection queryCollection = HttpUtility.ParseQueryString(uri.Query);
                // If the redirect has no code parameter, the indexer returns null and the task
                // completes with null.
                m_codeSource?.SetResult(queryCollection["code"]);
                m_canvasWebViewPrefab.WebView.UrlChanged -= OnWebViewOnUrlChanged;
            }
        }
    }
}
