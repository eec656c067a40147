/*
 * Base button for a step row in the overview. It applies a StepState preset that sets outline
 * visibility, whether the select button can be clicked, and the alpha of the background and title
 * colours. The three serialized presets hold the normal, selected and disabled looks, and callers
 * pass in the one they need.
 */
using System;
using Talneto.BaselineZ.Platform.Core.Extensions;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class OverviewStepButton : MonoBehaviour
    {
        [Header("Settings")]
        public StepState NormalState;
        public StepState SelectedState;
        public StepState DisabledState;
        
        [Header("UI References")]
        public Button SelectButton;
        public Image SelectionOutline;
        public Image Background;
        public TMP_Text TitleText;
        public Image CheckmarkIcon;

        public virtual void SetStepState(StepState state)
        {
            // Unity's overloaded null check makes this return early once the component has been
            // destroyed.
            if (this == null || gameObject == null)
            {
                return;
            }

            SelectionOutline.gameObject.SetActive(state.selectionOutlineVisible);
            SelectButton.interactable = state.selectButtonInteractable;
            
            // Only the alpha changes; the RGB of each colour is kept.
            Background.color = Background.color.SetAlpha(state.colorAlpha);
            TitleText.color = TitleText.color.SetAlpha(state.colorAlpha);
        }

        [Serializable]
        public struct StepState
        {
            public bool selectionOutlineVisible;
            public bool selectButtonInteractable;
            public float colorAlpha;
        }
    }
}
