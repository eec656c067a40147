/*
 * On Android only, a persistent object checks every frame whether the app has lost focus or the
 * on-screen keyboard is showing. When either is true, it turns off the renderers and interactor
 * line visuals under tracked hands, controllers and pose-driven objects, and leaves the tracking
 * components running. It records exactly which components it disabled in two lists. On regaining
 * focus it re-enables only those, so components that were already off stay off. Hiding and showing
 * run only when the state changes, so the scene searches happen once per transition.
 */
using System.Collections.Generic;
using Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable;
using UnityEngine;
using UnityEngine.InputSystem.XR;
using UnityEngine.XR.Hands;
using UnityEngine.XR.Interaction.Toolkit;
using Object = UnityEngine.Object;

namespace Talneto.BaselineZHead.ControllerInput
{
    // Keeps native VR tracking alive while hiding visible tracked systems when the app loses focus/keyboard opens.
    public class HideTrackedVisualsWithoutFocus : MonoBehaviour
    {
        /// <summary>
        /// Renderers this component disabled itself; ShowHiddenRenderers re-enables only these.
        /// </summary>
        private readonly List<Renderer> m_hiddenRenderers = new List<Renderer>();
        private readonly List<Behaviour> m_pausedLineVisuals = new List<Behaviour>();
        /// <summary>
        /// Last applied state; it starts false, so nothing is touched until focus is first lost or
        /// the keyboard first opens.
        /// </summary>
        private bool m_hidden;

        /// <summary>
        /// Runs once after the first scene loads, and DontDestroyOnLoad keeps the object alive
        /// across later scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void Create()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            var go = new GameObject(nameof(HideTrackedVisualsWithoutFocus));
            DontDestroyOnLoad(go);
            go.AddComponent<HideTrackedVisualsWithoutFocus>();
        }

        private void Update()
        {
            // Either condition counts as hidden, for example the keyboard being visible while the
            // app still has focus.
            var shouldHide = !Application.isFocused || TouchScreenKeyboard.visible;
            if (shouldHide == m_hidden)
                return;

            m_hidden = shouldHide;

            if (shouldHide)
                HideTrackedRenderers();
            else
                ShowHiddenRenderers();
        }

        private void HideTrackedRenderers()
        {
            // Restores anything left from an earlier hide first, so both lists start empty before
            // new entries are recorded.
            ShowHiddenRenderers();

            var trackedRoots = new List<Transform>();

            var hands = Object.FindObjectsByType<XRHandSkeletonDriver>(FindObjectsSortMode.None);
            for (var i = 0; i < hands.Length; i++)
                trackedRoots.Add(hands[i].transform);

            var controllers = Object.FindObjectsByType<XRBaseController>(FindObjectsSortMode.None);
            for (var i = 0; i < controllers.Length; i++)
                trackedRoots.Add(controllers[i].transform);

            var poseDrivers = Object.FindObjectsByType<TrackedPoseDriver>(FindObjectsSortMode.None);
            for (var i = 0; i < poseDrivers.Length; i++)
            {
                // Never blank native HMD eye rendering.
                if (poseDrivers[i].GetComponent<Camera>() != null)
                    continue;

                trackedRoots.Add(poseDrivers[i].transform);
            }

            // A renderer can sit under more than one root, for example a controller that also
            // carries a TrackedPoseDriver; the Contains checks below stop it being recorded twice.
            for (var i = 0; i < trackedRoots.Count; i++)
            {
                var root = trackedRoots[i];

                // Pause VRC line visual providers, not individual renderers.
                // Individual renderer toggles are re-enabled by VRC visual updates.
                PauseLineVisuals(root.GetComponentsInChildren<XRInteractorLineVisualCustom>(true));
                PauseLineVisuals(root.GetComponentsInChildren<XRInteractorLineVisual>(true));

                // Includes inactive children, so renderers on inactive objects are disabled and
                // recorded too.
                var renderers = root.GetComponentsInChildren<Renderer>(true);
                for (var r = 0; r < renderers.Length; r++)
                {
                    var renderer = renderers[r];

                    if (renderer == null)
                        continue;

                    // Already disabled renderers are not recorded, so showing later does not
                    // switch them on.
                    if (!renderer.enabled)
                        continue;

                    if (m_hiddenRenderers.Contains(renderer))
                        continue;

                    renderer.enabled = false;
                    m_hiddenRenderers.Add(renderer);
                }
            }
        }

        /// <summary>
        /// Disables each enabled behaviour not yet recorded and records it, the same bookkeeping
        /// used for renderers.
        /// </summary>
        private void PauseLineVisuals(IEnumerable<Behaviour> lineVisuals)
        {
            foreach (var behaviour in lineVisuals)
            {
                if (behaviour == null) continue;
                if (!behaviour.enabled) continue;
                if (m_pausedLineVisuals.Contains(behaviour)) continue;

                behaviour.enabled = false;
                m_pausedLineVisuals.Add(behaviour);
            }
        }

        /// <summary>
        /// The null checks skip components destroyed while hidden, and clearing both lists lets the
        /// next hide start fresh.
        /// </summary>
        private void ShowHiddenRenderers()
        {
            for (var i = 0; i < m_pausedLineVisuals.Count; i++)
            {
                if (m_pausedLineVisuals[i] != null)
                    m_pausedLineVisuals[i].enabled = true;
            }

            m_pausedLineVisuals.Clear();
            
            for (var i = 0; i < m_hiddenRenderers.Count; i++)
            {
                if (m_hiddenRenderers[i] != null)
                    m_hiddenRenderers[i].enabled = true;
            }

            m_hiddenRenderers.Clear();
        }
    }
}
