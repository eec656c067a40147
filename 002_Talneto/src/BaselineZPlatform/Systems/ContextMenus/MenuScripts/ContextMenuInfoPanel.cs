/*
 * Shows a fading panel of name/value rows built from information items. SetInformation rebuilds
 * the rows, and TogglePanel animates the panel in or out with the injected animation settings.
 * Values that carry units are formatted by the unit system service, so displayed numbers follow
 * the active unit system.
 */
using System.Collections.Generic;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Application;
using Zenject;
using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ContextMenus.MenuScripts
{
    public class ContextMenuInfoPanel : MonoBehaviour
    {
        [SerializeField]
        private Transform m_textParent;

        [SerializeField]
        private TextWithColon m_textPrefab;

        [SerializeField]
        private CanvasGroup m_panelCanvasGroup;

        IUnitSystemService m_unitSystemService;
        private AnimationSettings m_animationSettings;
        private Sequence m_sequence;

        //--------------------------------------

        [Inject]
        private void Construct(IUnitSystemService unitSystemService, AnimationSettings animationSettings)
        {
            m_unitSystemService = unitSystemService;
            m_animationSettings = animationSettings;
        }

        private void Awake()
        {
            m_panelCanvasGroup.alpha = 0;
            gameObject.SetActive(false);
        }

        public void TogglePanel(bool toggle)
        {
            // Kills any running open or close sequence first, so a quick re-toggle does not leave
            // two tweens driving the same alpha and transform.
            m_sequence?.Kill();
            m_sequence = toggle ? m_animationSettings.OpenPanelAnimation(m_panelCanvasGroup.transform, m_panelCanvasGroup, false) : m_animationSettings.ClosePanelAnimation(m_panelCanvasGroup.transform, m_panelCanvasGroup,false);
        }

        public void SetInformation(List<IInformationItem> informationItems)
        {
            // Old rows are destroyed first, so each call replaces the list rather than appending
            // to it.
            m_textParent.DestroyChildren();

            foreach (var item in informationItems)
            {
                var newText = Instantiate(m_textPrefab, m_textParent);
                var value = item.GetValue();

                // Unit-aware items swap the raw value for a string from the unit system service.
                // Any postfix is then added after a space, so value "12.5" with postfix "m" shows
                // "12.5 m".
                if (item is IInformationItemUnitValue unitValue)
                {
                    value = unitValue.GetDisplayString(m_unitSystemService);
                }

                if (!string.IsNullOrEmpty(item.PostFix))
                {
                    value += " " + item.PostFix;
                }

                newText.SetText(item.Name, value);
            }
        }
    }
}
