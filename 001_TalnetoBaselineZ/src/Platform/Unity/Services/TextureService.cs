using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public static class TextureService
    {
        /// <summary>
        /// Registry of textures that Clear destroys; only textures listed here are freed by it.
        /// </summary>
        private static List<Texture2D> TempObjects = new List<Texture2D>();

        /// <summary>
        /// Gates only the success message of LoadTextureAsync(string, bool); error messages are
        /// written whatever its value.
        /// </summary>
        public static bool Log = false;

        public static bool UseLinearTextures = true;

        /// <summary>
        /// Holder that AsyncImageLoaderLoadCoroutine fills, since an iterator method can neither
        /// return the texture nor take out parameters.
        /// </summary>
        public class Result
        {
            public Texture2D Texure;
        }

        #region TaskManager

        /// <summary>
        /// Built with LoadTextureAsync as its loader and keyed by URL string; GetTextureAsync hands
        /// each URL to it and awaits the texture it produces.
        /// </summary>
        private static Talneto.BaselineZPlatform.Systems.Utilities.TaskManager<string, Texture2D> m_taskManager =
                        new Talneto.BaselineZPlatform.Systems.Utilities.TaskManager<string, Texture2D>(LoadTextureAsync);

        public static async Task<Texture2D> GetTextureAsync(string url)
        {
             return await m_taskManager.GetResult(url);
        }

        #endregion



        public static void InitSettingsForAppType(ApplicationType appType)
        {

        }

        public static void OnDisable()
        {
            Clear();
        }

        /// <summary>
        /// Destroy also removes from TempObjects, so entries are destroyed from the end of the list
        /// as it shrinks; the final Clear drops whatever remains.
        /// </summary>
        public static void Clear()
        {
            for (var i = TempObjects.Count - 1; i >= 0; i--)
            {
                // Unity's overloaded equality reports a texture destroyed elsewhere as null, so
                // such entries are skipped here and only dropped by the final Clear.
                if (TempObjects[i] != null)
                {
                    Destroy(TempObjects[i]);
                }
            }

            TempObjects.Clear();
        }

        public static void Add(Texture2D texture)
        {
            if (texture == null)
            {
                return;
            }

            // Duplicates are refused, so a texture appears at most once and the single Remove in
            // Destroy takes it out of the list completely.
            if (TempObjects.Contains(texture))
            {
                return;
            }

            TempObjects.Add(texture);
        }

        public static void Destroy(Texture2D tex)
        {
            if (tex == null)
            {
                return;
            }

            // Remove is harmless for untracked textures, so Destroy also works on textures never
            // registered; DestroyImmediate frees the object at once rather than at the end of the
            // frame, so the reference is unusable right after this call.
            TempObjects.Remove(tex);
            UnityEngine.Object.DestroyImmediate(tex);
        }

        public static Texture2D CreateTexture2D(int width, int height)
        {
            var tex = new Texture2D(width, height);
            // DontSave keeps the texture out of saved scenes and out of
            // Resources.UnloadUnusedAssets, so it lives until destroyed explicitly, which is why
            // it goes into TempObjects; NotEditable blocks editing in the Inspector.
            tex.hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
            TempObjects.Add(tex);
            return tex;
        }

        public static Task<Texture2D> LoadTextureAsync(byte[] bytes)
        {
            return LoadTextureAsync(bytes, false);
        }

        /// <summary>
        /// An Async method that LoadTextureAsync with retry logic
        /// </summary>
        /// <param name="bytes">The data of image should be convert to texture</param>
        /// <param name="nonReadable">Creat texture that cannot be read</param>
        /// <returns>Texure 2D, or can be null if retry failed.</returns>
        public static async Task<Texture2D> LoadTextureAsync(byte[] bytes, bool nonReadable)
        {
            // The content service is looked up on every call, so an IProjectContentService must be
            // registered in the container before any byte load.
            var contentService = ServiceContainer.Instance.GetService<IProjectContentService>();
            var contentPath = await Task.Run(async () => {
                return await contentService.WriteImageBytesToDisk(bytes);
            });

            return await LoadTextureAsyncRetry(contentPath, 5, 100, nonReadable);
        }

        /// <param name="url">file system uri</param>
        /// <param name="retry">retry count</param>
        /// <param name="retryTimeOut">retry delay inteval</param>
        /// <param name="nonReadable">Creat texture that cannot be read</param>
        /// <returns>Texure 2D, or can be null if retry failed.</returns>
        public static async Task<Texture2D> LoadTextureAsyncRetry(string url, int retry = 5, int retryTimeOut = 100, bool nonReadable = false)
        {
            // Stays null when every attempt throws. With retry 5 the method tries with 5, 4, 3, 2,
            // 1 and 0, which makes six loads and five 100 ms waits, and the attempt with 0 returns
            // null on failure. Only exceptions trigger a retry: the string loader logs and returns
            // null for a connection error or an empty result, and that null is returned at once.
            Texture2D result = default;
            try
            {
                result = await LoadTextureAsync(url, nonReadable);
            }
            catch (Exception)
            {
                if (retry >= 1)
                {
                    await Task.Delay(retryTimeOut);
                    return await LoadTextureAsyncRetry(url, retry - 1, retryTimeOut, nonReadable);
                }
            }

            return result;
        }

        public static async Task<Texture2D> AsyncImageLoaderLoadPath(string path)
        {
            // Up to ten attempts with 100 ms between them. An exception, such as a failed file
            // read, logs the attempt index counting from 0 and tries again, and null comes back
            // after the tenth failure.
            for (var i = 0; i < 10; i++)
            {
                try
                {
                    var bytes = await Task.Run(() => File.ReadAllBytes(path));
                    return await AsyncImageLoaderLoad(bytes);
                }
                catch (Exception e)
                {
                    DebugTools.LogError("Something went wrong retrieving the image. Trying again (try " + i + ") --- " + e.Message);
                    await Task.Delay(100);
                }
            }

            return null;
        }

        /// <summary>Convert Color32 array to byte array</summary>
        /// <param name="colors">Source arrat</param>
        /// <returns>result the byte array</returns>
        private static byte[] Color32ArrayToByteArray(Color32[] colors)
        {
            // Null or empty input gives null, not an empty array.
            if (colors == null || colors.Length == 0)
                return null;

            // Color32 marshals as four bytes, r, g, b and a, so two colors give an eight-byte
            // array with the channels in that order.
            int lengthOfColor32 = Marshal.SizeOf(typeof(Color32));
            int length = lengthOfColor32 * colors.Length;
            byte[] bytes = new byte[length];
            GCHandle handle = default(GCHandle);
            try
            {
                // Pinning stops the garbage collector from moving the array while its address is
                // the copy source.
                handle = GCHandle.Alloc(colors, GCHandleType.Pinned);

                IntPtr ptr = handle.AddrOfPinnedObject();
                Marshal.Copy(ptr, bytes, 0, length);
            }
            finally
            {
                // A default handle means Alloc never succeeded, so there is nothing to free.
                if (handle != default(GCHandle))
                    handle.Free();
            }

            return bytes;
        }

        /// <summary>Load texture async from Colors array.</summary>
        /// <param name="colors">The colors array of source image.</param>
        /// <param name="size">size of texture.</param>
        /// <param name="texture">if null create new.</param>
        /// <returns>The texture.</returns>
        public static async Task<Texture2D> AsyncImageLoaderLoad(Color32[] colors, int size, Texture2D texture = null)
        {
            // Texture creation and SetPixels32/Apply run inside EnsureMainThreadAwait because
            // Unity texture APIs need the main thread; the lambda writes the captured texture
            // parameter, so a texture created inside is the one returned.
            await UnityThreadHelperService.Instance.EnsureMainThreadAwait(() =>
            {
                if (texture is null)
                {
                    // New textures are square, size by size, so colors should hold size * size
                    // entries.
                    texture = new Texture2D(size, size);
                }

                // Errors from writing or uploading the pixels are logged and the texture is still
                // returned.
                try
                {
                    texture.SetPixels32(colors);
                    texture.Apply();
                }
                catch (Exception e)
                {
                    DebugTools.LogError(e);
                }
            });

            return texture;
        }

        
        /// <summary>
        /// Sets trilinear filtering with anisoLevel 16 for sharper sampling at oblique angles; null
        /// is ignored.
        /// </summary>
        public static void SetDefaultTextureFiltering(Texture2D texture)
        {
            if (texture == null)
            {
                return;
            }

            texture.filterMode = FilterMode.Trilinear;
            texture.anisoLevel = 16;
        }

        /// <summary>Load texture async from byte data. Data can be retreived by request. MAIN THREAD CONTEXT</summary>
        /// <param name="bytes">The source byte array.</param>
        /// <param name="texture">if null create new.</param>
        /// <returns>The texture.</returns>
        public static async Task<Texture2D> AsyncImageLoaderLoad(byte[] bytes, Texture2D texture = null, bool waitForReady = true, bool nonReadable = false)
        {
            // Starts as the texture passed in. Inside the main-thread call it becomes that texture
            // or a 0x0 placeholder, then whatever action returns.
            var result = texture;

            await UnityThreadHelperService.Instance.EnsureMainThreadAwait(async () =>
            {
                result = texture ?? new Texture2D(0, 0);
                result = await action();
            });

            async Task<Texture2D> action()
            {
                waitForReady = false; // this will freeze the game

                try
                {
                    // Writes the bytes to disk and loads them back. A null result without an
                    // exception replaces the result, while an exception falls back to the passed
                    // texture.
                    result = await LoadTextureAsync(bytes, nonReadable);
                }
                catch (Exception e)
                {
                    DebugTools.LogError(e);
                    result = texture;
                }

                if (waitForReady)
                {
                    await TestGPUReadBackTextureReady(result);
                }

                return result;
            };

            // Waits frame by frame until the texture has a size. A failed load gives the texture
            // passed in, or null, which ends the wait and is returned.
            while(result != null && result.width == 0 && result.height == 0)
            {
                await UnityThreadHelperService.Instance.WaitForNextFrame();
            }

            return result;
        }

        /// <summary>
        /// Requests an asynchronous GPU readback of mip 0 and completes once its callback runs. The
        /// callback sets true whether or not the readback reported an error, and null input returns
        /// at once.
        /// </summary>
        public static async Task TestGPUReadBackTextureReady(Texture2D src)
        {
            if (src == null)
            {
                return;
            }

            var waitCallBack = new TaskCompletionSource<bool>();

            AsyncGPUReadback.Request(src, 0, (x) =>
            {
                // ReSharper disable once AccessToDisposedClosure
                waitCallBack.SetResult(true);
            });

            await waitCallBack.Task;
        }

        // For testing
        public static IEnumerator AsyncImageLoaderLoadCoroutine(byte[] bytes, Result result)
        {
            // Set after both success and failure, so the polling loop ends once the load finishes;
            // on failure result.Texure keeps its earlier value.
            bool complete = false;

            UnityThreadHelperService.Instance.EnsureMainThread(async () =>
            {
                try
                {
                    var texture = await LoadTextureAsync(bytes);
                    result.Texure = texture;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                complete = true;
            });

            while (complete == false)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        public static async Task<Texture2D> LoadTextureAsync(string url)
        {
            return await LoadTextureAsync(url, false);
        }

        public static async Task<Texture2D> LoadTextureAsync(string url, bool nonReadable)
        {
            Texture2D result = null;
            var fileUrl = url.Insert(0, "file://");
            // With nonReadable true, Unity keeps no CPU copy of the pixels, which saves memory,
            // but pixel reads such as GetPixels then fail.
            var uwr = UnityWebRequestTexture.GetTexture(fileUrl, nonReadable);
            await uwr.SendWebRequest();

            // Only a connection error is handled here; an exception from the request or GetContent
            // is not caught and reaches the caller, which is what LoadTextureAsyncRetry retries
            // on.
            if (uwr.result == UnityWebRequest.Result.ConnectionError)
            {
                DebugTools.LogError($"[TEXTURE_ASYNC] Loading from URL: ({fileUrl}) has error: {uwr.error}. Return NULL.");
                result = null;
            }
            else
            {
                result = DownloadHandlerTexture.GetContent(uwr);

                if (result == null)
                {
                    DebugTools.LogError($"[TEXTURE_ASYNC] Retreived texture is NULL. ({fileUrl})");
                    result = null;
                }
                else
                {
                    result.name = Path.GetFileNameWithoutExtension(fileUrl);

                    if(Log)
                    {
                        DebugTools.Log($"[TEXTURE_ASYNC] Succesfully LoadTextureAsync from ({fileUrl})");
                    }
                }
            }

            return result;
        }
    }
}
