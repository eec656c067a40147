/*
 * Shows a well core's measured-depth range in the sub header and forwards selection and grouping
 * state to its WellCoreLabelInfoHelper. Initialize stores the depths, subscribes to unit-system
 * changes and renders the text once, so the sub header is filled before any change event arrives.
 */
using System;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Label
{
    public class WellCoreLabelHelper : MonoBehaviour
    {
        public string Key { get; set; }
        public bool IsGrouped { get; set; }

        public TMP_Text HeaderText;
        public TMP_Text SubHeaderText;
        public WellCoreLabelInfoHelper LabelInfo;
        public Transform PopUpSpawnLocation;

        private float m_startMD;
        private float m_endMD;
        private IUnitSystemService m_unitSystemService;

        private void OnDestroy()
        {
            m_unitSystemService.UnitSystemChanged -= OnUnitSystemChanged;
        }
        private void OnGroupingDone(object sender, EventArgs e)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so an
            // event that arrives after destruction stops here.
            if (this == null)
            {
                return;
            }
       
            // Only an ungrouped label whose own object is active shows its info child.
            if (!IsGrouped && gameObject.activeSelf)
            {
                LabelInfo.gameObject.SetActive(true);
            }
        }


        public void ToggleSelected(bool isToggled)
        {
            LabelInfo.SetToggle(isToggled);
        }

        public void Initialize(IUnitSystemService unitSystemService, float startMD, float endMD)
        {
            m_unitSystemService = unitSystemService;
            m_startMD = startMD;
            m_endMD = endMD;

            m_unitSystemService.UnitSystemChanged += OnUnitSystemChanged;
            OnUnitSystemChanged(null, null);
        }

        private void OnUnitSystemChanged(object sender, UnitSystemEventArgs e)
        {
            // Example: a start of 1200 and an end of 1250 give a length of 50, shown as "MD = 1200
            // - 1250 [50]" after each value is converted with the same depth template.
            var coreLength = m_endMD - m_startMD;

            string startMDString = m_unitSystemService.ToDisplayString(m_startMD, JewelPropertyTemplate.Depth.Name, 1000);
            string endMDString = m_unitSystemService.ToDisplayString(m_endMD, JewelPropertyTemplate.Depth.Name, 1000);
            string lengthString = m_unitSystemService.ToDisplayString(coreLength, JewelPropertyTemplate.Depth.Name, 1000);

            SubHeaderText.text = $"MD = {startMDString} - {endMDString} [{lengthString}]";
        }
    }
}
