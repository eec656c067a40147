/*
 * Modeling panel for anti-collision planes. In creation mode the user clicks two different
 * wellbores. The first is stored and its name shown. The second makes the anti-collision
 * controller calculate on the pair, after which both picks are cleared and creation ends. In edit
 * mode the panel shows the two wellbores of the selected plane, or a placeholder text for a
 * missing one.
 */
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class ModelPanelAntiCollisionPlane : ModelPanelCatagory<AntiCollisionPlaneViewModel>
    {
        [SerializeField]
        private TMP_Text m_wellBore1Name;

        [SerializeField]
        private TMP_Text m_wellBore2Name;

        /// <summary>
        /// Shown wherever a wellbore slot is empty.
        /// </summary>
        [SerializeField]
        private string m_noWellBoreText = "No wellbore selected";

        private BaselineZ.Geology.Core.Objects.WellBore m_wellBore1;

        private BaselineZ.Geology.Core.Objects.WellBore m_wellBore2;

        private BaselineZ.Geology.Core.Services.IAntiCollisionController m_antiCollisionService;

        [Inject]
        private void Construct(BaselineZ.Geology.Core.Services.IAntiCollisionController antiCollisionService)
        {
            m_antiCollisionService = antiCollisionService;
        }

        protected override async System.Threading.Tasks.Task<bool> OnPointerClickedDuringCreation(Vector3 geoModelLocation, GameObject currentPointerTarget, BaselineZ.Platform.Unity.Selection.Selectable selectable)
        {
            // Only wellbore view models count, and a wellbore already held in either slot is
            // ignored, so the same one cannot fill both slots.
            if (selectable != null && selectable.IsViewModel && selectable.ConnectedViewModel is WellBoreViewModel wellBoreViewModel && m_wellBore1 != wellBoreViewModel.WellBore && m_wellBore2 != wellBoreViewModel.WellBore)
            {
                if (m_wellBore1 == null)
                {
                    m_wellBore1 = wellBoreViewModel.Item;
                    m_wellBore1Name.text = m_wellBore1.Name;
                    // Returning false keeps creation running until the second wellbore is picked.
                    return false;
                }
                if (m_wellBore2 == null)
                {
                    m_wellBore2 = wellBoreViewModel.Item;
                }
                m_wellBore2Name.text = m_wellBore2.Name;
                m_antiCollisionService.Calculate(m_wellBore1, m_wellBore2);
                m_wellBore1 = null;
                m_wellBore2 = null;
                // True tells the base class to end creation; both slots were cleared just before,
                // so the next creation starts empty.
                return true;
            }
            return false;
        }

        protected override void RefreshPanel()
        {
            // Assumes the selected view model's item is an AntiCollisionPlane; the cast throws for
            // any other item type.
            BaselineZ.Geology.Core.Objects.AntiCollisionPlane antiCollisionPlane = (BaselineZ.Geology.Core.Objects.AntiCollisionPlane)m_selectedViewModel.Item;
            m_wellBore1Name.text = ((antiCollisionPlane.FirstWellBore != null) ? antiCollisionPlane.FirstWellBore.Name : m_noWellBoreText);
            m_wellBore2Name.text = ((antiCollisionPlane.SecondWellBore != null) ? antiCollisionPlane.SecondWellBore.Name : m_noWellBoreText);
        }

        protected override void ShowTemplate()
        {
            // Also drops any half-finished pick, so opening the create tab starts the pair over.
            m_wellBore1 = null;
            m_wellBore2 = null;
            m_wellBore1Name.text = m_noWellBoreText;
            m_wellBore2Name.text = m_noWellBoreText;
        }

        protected override bool IsObjectHoveredSuitable(BaselineZ.Platform.Unity.Selection.HitEventData hitEventData)
        {
            // Mirrors the click test, so the pointer only highlights wellbores that a click would
            // accept.
            if (hitEventData.TargetSelectable != null && hitEventData.TargetSelectable.IsViewModel && hitEventData.TargetSelectable.ConnectedViewModel is WellBoreViewModel wellBoreViewModel && m_wellBore1 != wellBoreViewModel.WellBore)
            {
                return m_wellBore2 != wellBoreViewModel.WellBore;
            }
            return false;
        }
    }
}
