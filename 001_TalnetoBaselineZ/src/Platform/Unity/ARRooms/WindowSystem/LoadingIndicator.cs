/*
 * Shows a percentage label for loading progress and turns camera facing on or off.
 */
using Talneto.BaselineZ.Platform.Unity.Utils;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class LoadingIndicator : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text m_loadingProgress;

        [SerializeField]
        private FaceTheCamera m_faceTheCamera;

        private void OnEnable()
        {
            m_loadingProgress.gameObject.SetActive(false);
        }

        public void SetLoadingProgress(float progress)
        {
            m_loadingProgress.gameObject.SetActive(true);
            // Progress is a fraction, e.g. 0.5 shows "50.00%". The label stays hidden after each
            // enable until the first value arrives.
            m_loadingProgress.text = $"{progress * 100:F2}%";
        }

        public void FaceCamera(bool value)
        {
            m_faceTheCamera.enabled = value;
        }
    }
}
