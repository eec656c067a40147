// Stand-in for Vuplex 3D WebView (Vuplex): a web view that loads a URL over HTTP, follows the
// redirects itself and reports each URL it reaches, up to an address the app handles (any other
// scheme than http). It runs no JavaScript and draws nothing.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Vuplex.WebView
{
    public class UrlChangedEventArgs : EventArgs
    {
        public UrlChangedEventArgs(string url) { Url = url; }

        public string Url { get; }
    }

    public class ClickedEventArgs : EventArgs
    {
        public Vector2 Point { get; set; }
    }

    public enum FocusedInputFieldType { None, Text }

    public class FocusedInputFieldChangedEventArgs : EventArgs
    {
        public FocusedInputFieldType Type { get; set; }
    }

    public interface IWebView
    {
        event EventHandler<UrlChangedEventArgs> UrlChanged;
        event EventHandler<FocusedInputFieldChangedEventArgs> FocusedInputFieldChanged;
        bool IsDisposed { get; }
        void LoadUrl(string url);
        Task<string> ExecuteJavaScript(string javaScript);
    }

    public interface IWithNativeOnScreenKeyboard
    {
        void SetNativeOnScreenKeyboardEnabled(bool enabled);
    }

    /// <summary>The web view of a canvas; its view is ready once the component has started.</summary>
    public class CanvasWebViewPrefab : MonoBehaviour
    {
        private readonly TaskCompletionSource<bool> m_initialized = new TaskCompletionSource<bool>();

        /// <summary>
        /// This stub never raises it, while Vuplex raises it for clicks on the view.
        /// </summary>
        public event EventHandler<ClickedEventArgs> Clicked;

        public IWebView WebView { get; private set; }

        public bool KeyboardEnabled { get; set; } = true;

        public static CanvasWebViewPrefab Instantiate() => new GameObject("CanvasWebViewPrefab").AddComponent<CanvasWebViewPrefab>();

        private void Start()
        {
            WebView = new HttpWebView();
            m_initialized.TrySetResult(true);
        }

        public Task WaitUntilInitialized() => m_initialized.Task;
    }

    internal class HttpWebView : IWebView
    {
        private static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public event EventHandler<UrlChangedEventArgs> UrlChanged;
        /// <summary>
        /// This stub never raises it, while Vuplex raises it when focus enters or leaves an input
        /// field.
        /// </summary>
        public event EventHandler<FocusedInputFieldChangedEventArgs> FocusedInputFieldChanged;

        /// <summary>
        /// This stub always gives false, while Vuplex reports true once the view has been disposed.
        /// </summary>
        public bool IsDisposed => false;

        public async void LoadUrl(string url)
        {
            var uri = new Uri(url);
            while (true)
            {
                UrlChanged?.Invoke(this, new UrlChangedEventArgs(uri.ToString()));
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return;
                try
                {
                    using (var response = await s_http.GetAsync(uri))
                    {
                        if (response.Headers.Location == null) return;
                        uri = new Uri(uri, response.Headers.Location);
                    }
                }
                catch (HttpRequestException e)
                {
                    Debug.LogWarning($"Web view: {uri} can't be loaded: {e.Message}");
                    return;
                }
            }
        }

        public Task<string> ExecuteJavaScript(string javaScript) => Task.FromResult<string>(null);
    }
}
