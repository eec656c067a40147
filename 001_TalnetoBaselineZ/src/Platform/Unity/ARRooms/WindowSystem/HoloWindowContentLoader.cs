/*
 * Runs a window's content getter on the thread helper's heavy-operation queue when the component
 * is enabled, and marks the sibling HoloWindow as loading for that time. SetContentGetter must be
 * called before an enable for that enable to load. Each later enable reloads, and m_busy drops an
 * enable that arrives while a load is still running.
 */
using System;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class HoloWindowContentLoader : MonoBehaviour
    {
        private Func<Task> m_GetContent;
        HoloWindow m_window;
        bool m_busy = false;
        private IUnityThreadHelperService m_threadHelper;


        private void Awake()
        {
            m_threadHelper = ServiceContainer.Instance.GetService<IUnityThreadHelperService>();
            m_window = GetComponent<HoloWindow>();
        }

        public void Start()
        {
            // Looks the window up again after Awake did so, picking it up if it was added later.
            m_window = GetComponent<HoloWindow>();
        }

        public void SetContentGetter(Func<Task> getContentTask)
        {
            m_GetContent = getContentTask;
        }

        /// <summary>
        /// Because this is async void, an exception from the getter is thrown here after
        /// ReloadContent's finally has run, with no caller to receive it.
        /// </summary>
        private async void OnEnable()
        {
            if (m_GetContent == null)
            {
                return;
            }

            // m_window is set in Awake, so a window first enabled with its getter set loads then.
            if (m_window == null)
            {
                return;
            }

            await ReloadContent();
        }

        private async Task ReloadContent()
        {
            if (m_busy)
            {
                return;
            }
            m_busy = true;

            m_window.IsLoading = true;
            try
            {
                if (m_GetContent != null)
                {
                    // If the getter throws, IsLoading and m_busy are still reset, so the next
                    // enable loads again.
                    await m_threadHelper.QueueHeavyOperationsAwaitable(m_GetContent);
                }
            }
            finally
            {
                m_window.IsLoading = false;
                m_busy = false;
            }
        }
    }
}
