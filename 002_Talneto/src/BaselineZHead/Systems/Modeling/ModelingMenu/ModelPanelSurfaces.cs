/*
 * Generic modeling panel for surfaces that are picked on seismic slices. An "add more points"
 * toggle drives creation mode: switching it on starts creation and switching it off cancels it. A
 * click on a slice either creates a new surface or adds a pick to the selected one. The toggle is
 * forced off whenever the panel is disabled, shows its template or switches modeling mode, so
 * creation mode does not outlast those states.
 */
using System;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Geology.Unity.Pointer.Seismic;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public abstract class ModelPanelSurfaces<T> : ModelPanelCatagory<T>
        where T : SurfaceViewModel
    {
        [SerializeField] private ToggleButtonHelper m_addMorePointsToggle;

        IInterpretationController m_interpretationController;

        /// <summary>
        /// Each concrete panel supplies the surface type that SurfaceCreate receives.
        /// </summary>
        protected abstract SurfaceType m_surfaceType { get; }

        [Inject]
        void Construct(IInterpretationController interpretationController)
        {
            m_interpretationController = interpretationController;
        }

        protected override void Awake()
        {
            base.Awake();
            m_addMorePointsToggle.OnClick += OnAddMorePoints;
        }

        /// <summary>
        /// Turning the toggle off here also cancels any active creation.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            OnAddMorePoints(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_addMorePointsToggle.OnClick -= OnAddMorePoints;
        }

        /// <summary>
        /// Returns false, meaning the click is not handled, unless the target has both a slice
        /// connection and a SeismicMoveOnWellPlanning and the seismic is not currently being moved.
        /// </summary>
        protected override async Task<bool> OnPointerClickedDuringCreation(Vector3 geoModelLocation, GameObject target, Selectable selectable)
        {
            if (!target.TryGetComponent(out SeismicSliceViewModelConnection sslvm) ||
                !target.TryGetComponent(out SeismicMoveOnWellPlanning seismicMove) ||
                seismicMove.IsMovingSeismic)
            {
                return  false;
            }

            if (IsCreatingNew)
            {

                // After the first click creates the surface, the toggle is forced on, so creation
                // mode continues and later clicks add picks.
                await m_interpretationController.SurfaceCreate(geoModelLocation, m_surfaceType, sslvm.SliceId, sslvm.GetSliceIndex());
                OnAddMorePoints(true);
            }
            else
            {
                // When not creating, the click adds a pick on the slice to the surface that is
                // already selected.
                await m_interpretationController.SurfaceNewPick(m_selectedViewModel.Item, geoModelLocation,
                 sslvm.SliceId, sslvm.GetSliceIndex());
            }

            return true;
        }

        /// <summary>
        /// Surface panels have nothing to refresh when the selection changes.
        /// </summary>
        protected override void RefreshPanel()
        { }

        protected override void ShowTemplate()
        {
            OnAddMorePoints(false);
        }

        /// <summary>
        /// This check looks only for a slice connection; the seismic-move test happens later, at
        /// click time.
        /// </summary>
        protected override bool IsObjectHoveredSuitable(HitEventData hitEventData)
        {
            return hitEventData.TargetObject != null &&
                hitEventData.TargetObject.TryGetComponent(out SeismicSliceViewModelConnection sslvm);
        }

        /// <summary>
        /// The toggle's click handler flips the current state.
        /// </summary>
        void OnAddMorePoints()
        {
            OnAddMorePoints(!m_addMorePointsToggle.IsToggledOn);
        }

        /// <summary>
        /// The branch that follows reads IsToggledOn after SetToggle, not the argument, so the
        /// toggle's actual state decides whether creation starts or is cancelled. Each branch acts
        /// only when the mode differs, so repeated calls do nothing.
        /// </summary>
        void OnAddMorePoints(bool isToggled)
        {
            m_addMorePointsToggle.SetToggle(isToggled);

            if (m_addMorePointsToggle.IsToggledOn)
            {
                if (!IsInCreationMode)
                {
                    StartCreation();
                }
            }
            else
            {
                if (IsInCreationMode)
                {
                    CancelCreation(true);
                }
            }
        }

        protected override void OnModelingModeSwitched()
        {
            base.OnModelingModeSwitched();
            OnAddMorePoints(false);
        }
        
    }
}
