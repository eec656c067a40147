/*
 * On HoloLens only, this hooks the black fade into project loading. It registers fade-out as a
 * preload task. It registers a delayed fade-in as a task that runs before loading ends. OnDestroy
 * removes both registrations under the same application-type check, so it never removes anything
 * it did not add.
 */
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.BlackFade;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Loading
{
    public class HololensLoadingTransition : MonoBehaviour
    {
        [SerializeField] private float m_extraEndLoadingDelay = 2f;

        private IProjectLoadingService m_projectLoadingService;
        private IBlackFadeService m_blackFadeService;
        private ApplicationType m_applicationType;

        [Inject]
        private void Construct(IProjectLoadingService projectLoadingService, IBlackFadeService blackFadeService, ApplicationType applicationType)
        {
            m_projectLoadingService = projectLoadingService;
            m_blackFadeService = blackFadeService;
            m_applicationType = applicationType;
        }

        private void Awake()
        {
            if(m_applicationType == ApplicationType.Hololens)
            {
                // Method groups on the same instance and method make equal delegates, so the same
                // expressions in OnDestroy can identify these registrations.
                m_projectLoadingService.AddPreloadTask(m_blackFadeService.FadeOut);
                m_projectLoadingService.AddOnBeforeEndLoadTask(FadeIn);
            }
        }

        private async Task FadeIn()
        {
            // The delay is converted from seconds to milliseconds and truncated, e.g. the default
            // 2 gives 2000 ms and 0.0015 gives 1 ms.
            await Task.Delay((int)(m_extraEndLoadingDelay * 1000)); 
            await m_blackFadeService.FadeIn();
        }

        private void OnDestroy()
        {
            if (m_applicationType == ApplicationType.Hololens)
            {
                m_projectLoadingService.RemovePreloadTask(m_blackFadeService.FadeOut);
                m_projectLoadingService.RemoveOnBeforeEndLoadTask(FadeIn);
            }
        }
    }
}
