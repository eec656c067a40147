/*
 * A modeling panel for geo targets. A dropdown built from the ShapeTypes names chooses which shape
 * provider object is active. Clicking on a view-model selectable creates a geo target from the
 * active provider's shape. When a target is selected, switching shape sends the new shape to the
 * controller right away. RefreshPanel syncs the dropdown to the selected target's shape class, and
 * ShowTemplate resets to rectangular.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Selection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    public class ModelPanelGeoTarget : ModelPanelCatagory<GeoTargetViewModel>
    {
        [SerializeField] private TMP_Dropdown m_shapeDropdown;
        [SerializeField] private List<GeoTargetShapeProviderBase> m_shapeProviders;

        private IGeoTargetModelingController m_geoTargetModelingController;
        private GeoTargetShapeProviderBase m_activeGeoTargetShapeProvider;

        [Inject]
        private void Construct(IGeoTargetModelingController geoTargetModelingController)
        {
            m_geoTargetModelingController = geoTargetModelingController;
        }

        protected override void Awake()
        {
            base.Awake();

            m_shapeDropdown.ClearOptions();
            // Options follow enum declaration order. The index-to-enum comparisons below rely on
            // each ShapeTypes value equalling its position.
            m_shapeDropdown.AddOptions(System.Enum.GetNames(typeof(ShapeTypes)).Select( x => new TMP_Dropdown.OptionData(x)).ToList());
            m_shapeDropdown.onValueChanged.AddListener(OnShapeDropdownChanged);

            // Adding a listener does not fire it for the current value, so the initial shape is
            // applied by hand.
            OnShapeDropdownChanged(m_shapeDropdown.value);
        }

        protected override async Task<bool> OnPointerClickedDuringCreation(Vector3 geoModelLocation,
            GameObject currentPointerTarget, Selectable selectable)
        {
            // A click on nothing or on a non-view-model selectable returns false and creates
            // nothing.
            if (selectable != null && selectable.IsViewModel)
            {
                await m_geoTargetModelingController.CreateGeoTarget(geoModelLocation,
                    m_activeGeoTargetShapeProvider.GetGeoTargetShapeBase());
                // After creation no provider stays active until the dropdown selects one again.
                m_activeGeoTargetShapeProvider = null;

                return true;
            }

            return false;
        }

        private void OnShapeDropdownChanged(int shape)
        {
            // Reset first so that no provider is active if none matches the index.
            m_activeGeoTargetShapeProvider = null;
            foreach (var provider in m_shapeProviders)
            {
                // Only the matching provider's object stays enabled; all others are hidden.
                provider.gameObject.SetActive((int)provider.ShapeType == shape);
                if ((int)provider.ShapeType == shape)
                {
                    m_activeGeoTargetShapeProvider = provider;

                    // With a target selected, switching shape binds the provider to it and
                    // immediately sends a change with that provider's shape.
                    if (m_selectedViewModel is not null)
                    {
                        m_activeGeoTargetShapeProvider.SetGeoTargetShapeViewModel(m_selectedViewModel);
                        m_geoTargetModelingController.ChangeGeoTarget(m_selectedViewModel.Item.ItemId,
                            m_activeGeoTargetShapeProvider.GetGeoTargetShapeBase());
                    }
                }
            }
        }

        protected override void RefreshPanel()
        {
            // The concrete shape class picks the enum value; any other shape class throws.
            var type = m_selectedViewModel.GeoTarget.Shape switch
            {
                GeoTargetPoint _ => ShapeTypes.Point,
                GeoTargetRectangular _ => ShapeTypes.Rectangular,
                GeoTargetCircular _ => ShapeTypes.Circular,
                GeoTargetElliptical _ => ShapeTypes.Elliptical,
                _ => throw new System.ArgumentOutOfRangeException()
            };

            m_shapeDropdown.value = (int)type;
            // The dropdown setter fires onValueChanged only when the index changes, so this
            // explicit call makes sure the provider is switched either way.
            OnShapeDropdownChanged((int)type);

            // No provider is active if none has the mapped shape type.
            if (m_activeGeoTargetShapeProvider != null)
            {
                m_activeGeoTargetShapeProvider.SetGeoTargetShapeViewModel(m_selectedViewModel);
            }
        }

        protected override void ShowTemplate()
        {
            // This finds the option whose text is the Rectangular name and selects its index.
            m_shapeDropdown.value = m_shapeDropdown.options.IndexOf(m_shapeDropdown.options.First(x => x.text == ShapeTypes.Rectangular.ToString()));
            // First throws if no provider has the rectangular type.
            m_activeGeoTargetShapeProvider = m_shapeProviders.First(x => (int)x.ShapeType == m_shapeDropdown.value);
            m_activeGeoTargetShapeProvider.ResetToDefault();
        }

        /// <summary>
        /// Hover uses the same test as clicking: only view-model selectables count.
        /// </summary>
        protected override bool IsObjectHoveredSuitable(HitEventData hitEventData)
        {
            return hitEventData.TargetSelectable != null && hitEventData.TargetSelectable.IsViewModel;
        }
    }
}
