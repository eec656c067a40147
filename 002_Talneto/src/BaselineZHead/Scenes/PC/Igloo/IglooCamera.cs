/*
 * Toggles whether one camera draws the "Default" layer each time the fade service reports a
 * finished fade to black, so the switch happens while the screen is dark. Injection must run
 * before Awake subscribes. HazardMesh hides the layer, Directory shows it, and any other progress
 * type leaves the mask as it is.
 */
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.BlackFade;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Scenes.PC.Igloo
{
    public class IglooCamera : MonoBehaviour
    {
        [SerializeField] Camera m_camera;
        IProgressMonitorService m_progressMonitorService;
        IBlackFadeService m_blackFadeService;

        readonly string m_geoModelMask = "Default";

        [Inject]
        void Construct(IProgressMonitorService service, IBlackFadeService blackFadeService)
        {
            m_progressMonitorService = service;
            m_blackFadeService = blackFadeService;
        }

        void Awake()
        {
            m_blackFadeService.OnFadeOutComplete += OnBlackFadeOut;
        }

        void OnDestroy()
        {
            m_blackFadeService.OnFadeOutComplete -= OnBlackFadeOut;
        }

        private void OnBlackFadeOut()
        {
            if (m_progressMonitorService.ProgressType == ProgressType.HazardMesh)
            {
                // "Default" is Unity's built-in layer 0, so the shift gives bit 1, and AND with
                // its complement clears only that bit.
                m_camera.cullingMask &= ~(1 << LayerMask.NameToLayer(m_geoModelMask));
            }
            else if(m_progressMonitorService.ProgressType == ProgressType.Directory)
            {
                m_camera.cullingMask |= (1 << LayerMask.NameToLayer(m_geoModelMask));
            }
        }
    }
}
