// Stand-in for UnityEngine.Networking (Unity engine): web requests that read file:// addresses from
// disk and others over HTTP, finishing on the main thread like Unity's.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        private static readonly HttpClient s_client = new HttpClient();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => result != Result.InProgress;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation(this);
            Task.Run(Fetch).ContinueWith(t => Player.Context.Post(_ => operation.Finish(), null));
            return operation;
        }

        private async Task Fetch()
        {
            try
            {
                byte[] bytes;
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                    responseCode = 200;
                }
                else
                {
                    using var response = await s_client.GetAsync(url);
                    responseCode = (long)response.StatusCode;
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                        result = Result.ProtocolError;
                        return;
                    }
                }
                downloadHandler.Receive(bytes);
                result = Result.Success;
            }
            catch (Exception e)
            {
                error = e.Message;
                result = Result.ConnectionError;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's Dispose releases the request's native
        /// resources and, by default, its download handler.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }

        internal void Finish() => Complete();
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    /// <summary>Makes a texture from the downloaded image; its size comes from the image header.</summary>
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            Player.Context.Send(_ =>
            {
                var t = new Texture2D(2, 2);
                texture = t.LoadImage(bytes) ? t : null;
            }, null);
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www.result != UnityWebRequest.Result.Success) throw new InvalidOperationException(www.error ?? "The request has not succeeded.");
            return ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);

        /// <summary>
        /// The nonReadable argument is ignored here, while in Unity it keeps the texture's pixels
        /// off the CPU side so they cannot be read back.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
            => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}

namespace UnityEngine
{
    /// <summary>Lets an AsyncOperation be awaited, as Unity 2023 does.</summary>
    public static class AsyncOperationAwaitableExtensions
    {
        public static System.Runtime.CompilerServices.TaskAwaiter GetAwaiter(this AsyncOperation operation)
        {
            var completion = new TaskCompletionSource<bool>();
            operation.completed += _ => completion.TrySetResult(true);
            return ((Task)completion.Task).GetAwaiter();
        }
    }
}

namespace UnityEngine.Rendering
{
    public struct AsyncGPUReadbackRequest
    {
        /// <summary>
        /// done is fixed at true in this stub, whereas Unity's reports whether the GPU copy has
        /// finished.
        /// </summary>
        public bool done => true;
    }

    /// <summary>The stand-in has no GPU, so a readback is answered on the next frame.</summary>
    public static class AsyncGPUReadback
    {
        public static AsyncGPUReadbackRequest Request(Texture src, int mipIndex, Action<AsyncGPUReadbackRequest> callback)
        {
            // src and mipIndex are ignored and the callback gets an empty request a frame later,
            // while Unity hands back the texture's pixel data.
            Player.Context.Post(_ => callback?.Invoke(new AsyncGPUReadbackRequest()), null);
            return new AsyncGPUReadbackRequest();
        }
    }
}
