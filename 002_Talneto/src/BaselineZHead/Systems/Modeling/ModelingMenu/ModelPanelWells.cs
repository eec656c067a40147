/*
 * Modeling panel for well bores, with a dropdown of trajectory algorithms filled from a list set
 * in the inspector. The dropdown index and the list index always refer to the same entry. In
 * creation mode a click makes a sidetrack when it lands on an existing well bore and a deviated
 * well anywhere else. Outside creation, changing the dropdown regenerates the selected well's
 * design. Selecting a target redirects the panel to the well bore of that target's design, and a
 * button then lets the user move on to the parent well.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.UIControl.TopMenu.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Object = UnityEngine.Object;
using Selectable = Talneto.BaselineZ.Platform.Unity.Selection.Selectable;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    /// <summary>
    /// One inspector entry in the dropdown: the label to show, the algorithm it maps to, and
    /// whether ShowTemplate should choose it.
    /// </summary>
    [Serializable]
    public class WellBoreCalculationMethods
    {
        [SerializeField] private bool m_default;
        [SerializeField] private string m_name;
        [SerializeField] private TRAJECTORY_ALGORITHM m_trajectoryAlgorithm;

        public bool Default => m_default;
        public string Name => m_name;
        public TRAJECTORY_ALGORITHM TrajectoryAlgorithm => m_trajectoryAlgorithm;
    }

    public class ModelPanelWells : ModelPanelCatagory<WellBoreViewModel>
    {
        [SerializeField]
        private TMP_Dropdown m_methodDropdown;

        [SerializeField]
        private List<WellBoreCalculationMethods> m_calculationMethods;

        [SerializeField]
        private Button m_selectParentWell;

        IWellPlanningController m_wellPlanningController;

        [Inject]
        void Construct(IWellPlanningController wellPlanningController)
        {
            m_wellPlanningController = wellPlanningController;
        }


        protected override void Awake()
        {
            base.Awake();

            // The options are added in list order, which keeps dropdown index i equal to
            // m_calculationMethods[i].
            m_methodDropdown.ClearOptions();
            m_methodDropdown.AddOptions(m_calculationMethods.Select(x => x.Name).ToList());
            m_methodDropdown.onValueChanged.AddListener(OnMethodChanged);
            m_selectParentWell.onClick.AddListener(OnSelectParentWellClicked);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            m_methodDropdown.onValueChanged.RemoveListener(OnMethodChanged);
            m_selectParentWell.onClick.RemoveListener(OnSelectParentWellClicked);
        }

        /// <summary>
        /// Acts only on an existing selection outside creation mode; during creation the dropdown
        /// value is read when the click happens instead.
        /// </summary>
        private void OnMethodChanged(int value)
        {
            if (!IsInCreationMode && m_selectedViewModel != null)
            {
                m_wellPlanningController.WellDesignRegenerate(m_selectedViewModel.WellBore, m_calculationMethods[value].TrajectoryAlgorithm);
            }
        }

        protected override async Task<bool> OnPointerClickedDuringCreation(Vector3 geoModelLocation, GameObject target, Selectable selectable)
        {
            if (selectable == null)
            {
                return false;
            }

            // Only a well bore view model causes a sidetrack; any other selectable, including
            // another view model, falls through to a deviated well at the click point.
            if (selectable.IsViewModel)
            {
                if (selectable.ConnectedViewModel is WellBoreViewModel wbvm)
                {
                    // The sidetrack starts at the station nearest the click rather than at the
                    // click point itself.
                    var station = wbvm.WellBore.GetNearestStation(geoModelLocation);
                    await m_wellPlanningController.WellDesignCreateSideTrack(wbvm.WellBore, station.Location, m_calculationMethods[m_methodDropdown.value].TrajectoryAlgorithm);
                    return true;
                }
            }
            
            await m_wellPlanningController.WellDesignCreateDeviated(geoModelLocation, m_calculationMethods[m_methodDropdown.value].TrajectoryAlgorithm);
            return true;
        }

        protected override void RefreshPanel()
        {
            // Matches the dropdown to the algorithm stored on the well. First throws if no list
            // entry has that algorithm. SetValueWithoutNotify keeps OnMethodChanged from firing,
            // so a refresh never regenerates the well.
            if (m_selectedViewModel != null && m_selectedViewModel.WellBore != null)
            {
                m_methodDropdown.SetValueWithoutNotify(
                    m_calculationMethods.IndexOf(
                        m_calculationMethods.First(x =>
                            x.TrajectoryAlgorithm == m_selectedViewModel.WellBore.TrajectoryAlgorithm)));
            }
        }

        protected override void ShowTemplate()
        {
            // Chooses the first entry flagged Default; First throws if none is flagged. The
            // parent-well button is hidden because a template has no parent.
            m_methodDropdown.SetValueWithoutNotify(m_calculationMethods.IndexOf(m_calculationMethods.First(x => x.Default)));
            m_selectParentWell.gameObject.SetActive(false);
        }


        /// <summary>
        /// A target is swapped for the well bore of its design. The parent-well button is shown
        /// only when that swap happens, and the return value reports whether it did.
        /// </summary>
        protected override bool GetItemRedirect(Selectable selectable, out IItem item)
        {
            item = null;
            if (selectable.ConnectedViewModel is TargetViewModel tvm)
            {
                item = tvm.Item.WellDesign.WellBore;
            }

            m_selectParentWell.gameObject.SetActive(item != null);

            return item != null;
        }

        /// <summary>
        /// Any selectable counts as a suitable hover, because a click on a non-well selectable
        /// still makes a deviated well.
        /// </summary>
        protected override bool IsObjectHoveredSuitable(HitEventData hitEventData)
        {
            return hitEventData.TargetSelectable != null;
        }

        void OnSelectParentWellClicked()
        {
            // Reselects the current view model by name and then hides the button again.
            SetViewModel(m_selectedViewModel.Name, false);
            m_selectParentWell.gameObject.SetActive(false);
        }
    }
}
