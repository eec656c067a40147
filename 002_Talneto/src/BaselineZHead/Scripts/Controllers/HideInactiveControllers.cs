/*
 * Shrinks a controller's visual away after it stays still past a configured timeout and grows it
 * back once it moves. Awake pulls settings, the thread helper and the controller service from the
 * global service container and hooks the helper's per-frame update, so those services must already
 * be registered. Each update compares this frame's local position with the previous one against a
 * threshold scaled by frame time, and SetHidden then runs a 0.25 second scale tween on
 * VisibilityParent and raises OnVisiblityChanged.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Settings;
using System;
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;

namespace Talneto.BaselineZHead.Scripts.Controllers
{
    public class HideInactiveControllers : MonoBehaviour
    {
        private IUnityThreadHelperService m_threadHelper;
        private PlatformSpecificRuntimeVariableSettings m_platformSettings;
        private ControllerService m_controllerService;

        [ShowNonSerializedField] float lastMoveTime;   // -- Last time the velocity exceeded the threshold --
        [ShowNonSerializedField] Vector3 framePos;     // -- position last frame --
        [ShowNonSerializedField] bool isHidden = false;
        public GameObject VisibilityParent;
        private Tween hideTween;
        public event Action<bool> OnVisiblityChanged;
        public bool IsVisible => !isHidden;

        void Awake()
        {
            m_platformSettings = ServiceContainer.Instance.GetService<PlatformSpecificRuntimeVariableSettings>();
            this.m_threadHelper = ServiceContainer.Instance.GetService<IUnityThreadHelperService>();
            m_controllerService = ServiceContainer.Instance.GetService<ControllerService>();
            // Starting five seconds ahead lengthens the first wait: with a 10 s timeout, hiding
            // can begin no sooner than 15 s after Awake.
            lastMoveTime = Time.time + 5f;
            this.m_threadHelper.OnUpdate += UpdateControllerScript;
        }

        void OnDestroy()
        {
            this.m_threadHelper.OnUpdate -= UpdateControllerScript;
        }

        void UpdateControllerScript()
        {
            TryRegisterController();
            UpdateController();
        }

        void TryRegisterController()
        {
           
        }

        void GetHandedness()
        {
          
        }
        void UpdatePointers(bool enable)
        {
           
        }

        void UpdateController()
        {
            Vector3 lastFramePos = framePos;
            // The check uses world position but stores local position; within 1 cm of the world
            // origin framePos keeps its old value, so the controller counts as still.
            if (Vector3.Distance(Vector3.zero, transform.position) > 0.01)
                framePos = transform.localPosition;
            // Example: a threshold of 0.6 at 60 fps (deltaTime about 0.0167) allows 0.01 of
            // movement per frame.
            float speedThreshold = m_platformSettings.FrameMoveThreshold * Time.deltaTime;     // -- threshold scales with frame time --

            if (Vector3.Distance(framePos, lastFramePos) > speedThreshold)
            {
                lastMoveTime = Time.time;

                SetHidden(false);
            }
            else
            {
                if (m_platformSettings.HideInactiveControllers && (lastMoveTime + m_platformSettings.InactiveControllerTimeout < Time.time))
                {
                    SetHidden(true);
                }
            }
        }

        void SetHidden(bool hidden)
        {
            // Calls repeat every frame, so this return keeps a running tween from restarting.
            if (isHidden == hidden)
                return;
            isHidden = hidden;
            if (hideTween != null)
                hideTween.Kill();
            // Showing activates the parent first so the grow is seen; hiding leaves it active
            // until the shrink completes.
            if(!hidden)
                VisibilityParent.SetActive(true);

            OnVisiblityChanged?.Invoke(!hidden);

            // Kill above does not fire the old OnComplete, so a quick hide then show cannot
            // deactivate the parent late.
            hideTween = VisibilityParent.transform.DOScale(hidden ? 0 : 1, 0.25f).SetEase(Ease.InOutCubic);
            hideTween.OnComplete(() =>
            {
                VisibilityParent?.SetActive(!hidden);
                UpdatePointers(!hidden);
            });
        }
    }
}
