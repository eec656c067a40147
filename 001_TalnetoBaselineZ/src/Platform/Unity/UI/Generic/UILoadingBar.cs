/*
 * Shows progress on a 0–100 scale as image fill and text, e.g. 42.5 gives a fill of 0.425 and
 * "42.5 %"; enabling resets both to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Talneto.BaselineZ.Platform.Unity.UI.Generic
{
    public class UILoadingBar : MonoBehaviour
    {
        public Image LoadingImage;
        public TextMeshProUGUI LoadingText;

        private void OnEnable()
        {
            LoadingImage.fillAmount = 0f;
            LoadingText.text = "0 %";
        }

        public void SetProgress(float progress)
        {
            LoadingImage.fillAmount = progress / 100.0f;
            LoadingText.text = $"{progress:F1} %";
        }
    }
}
