/*
 * Control bar inside a model-item context menu that drives the animation of a well bore view
 * model. It stays hidden until the menu's target turns out to be a WellBoreViewModel. At that
 * point it subscribes to that view model's PropertyChanged event and sets up its sliders and
 * buttons from the view model's state. User input is written back through
 * ViewModelPropertyController. View model changes come back through OnPropertyChanged and update
 * the controls without re-raising slider events. The bar and the view model keep each other in
 * sync this way.
 */
using System.ComponentModel;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Geology.Systems.Viewer;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.UIControl.CanvasUtils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class WellAnimationControlBar : MonoBehaviour
    {
        [SerializeField] private ContextMenuHead_GeoModelItem m_contextMenu;
        [SerializeField] private ToggleButtonHelper m_playButton;
        [SerializeField] private ToggleButtonHelper m_clippingSphereButton;
        [SerializeField] private Slider m_playbackSlider;
        [SerializeField] private Slider m_speedSlider;
        [SerializeField] private RectTransform m_nameTransform;
        [SerializeField] private TMPro.TMP_Text m_sliderValueText;
        private CanvasSliderHelper m_canvasSlider;
        private WellBoreViewModel m_connectedViewmodel;
        /// <summary>
        /// ShowAnimation value saved when the user grabs the playback slider, so it can be restored
        /// on release.
        /// </summary>
        private bool m_previousAnimationState;
        private IUnityThreadHelperService m_unityThreadHelperService;
        private IUnitSystemService m_unitSystemService;
        /// <summary>
        /// Stays false until the first OnTargetSet, so slider events that fire before a target
        /// exists are not written into a view model.
        /// </summary>
        private bool m_isSliderReady;

        [Inject]
        private void Construct(
            IUnityThreadHelperService unityThreadHelperService,
            IUnitSystemService unitSystemService)
        {
            m_unityThreadHelperService = unityThreadHelperService;
            m_unitSystemService = unitSystemService;
        }

        /// <summary>
        /// Hides the bar right away; only OnTargetSet shows it again, and only for well bores.
        /// </summary>
        private void Awake()
        {
            m_canvasSlider = m_playbackSlider.gameObject.GetComponent<CanvasSliderHelper>();
            m_contextMenu.OnTargetSet += OnTargetSet;
            m_playButton.OnClick += OnButtonClicked;
            m_clippingSphereButton.OnClick += OnClippingSphereButtonClicked;
            m_playbackSlider.onValueChanged.AddListener(OnMDSliderChanged);
            m_speedSlider.onValueChanged.AddListener(OnSpeedSliderChanged);
            m_canvasSlider.OnPointerSelect += OnPointerSelect;
            m_canvasSlider.OnPointerDeselect += OnPointerDeselect;
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Removes every handler added in Awake, plus the PropertyChanged subscription of the last
        /// connected view model, if there is one.
        /// </summary>
        private void OnDestroy()
        {
            m_contextMenu.OnTargetSet -= OnTargetSet;
            m_playButton.OnClick -= OnButtonClicked;
            m_clippingSphereButton.OnClick -= OnClippingSphereButtonClicked;
            m_playbackSlider.onValueChanged.RemoveListener(OnMDSliderChanged);
            m_speedSlider.onValueChanged.RemoveListener(OnSpeedSliderChanged);
            m_canvasSlider.OnPointerSelect -= OnPointerSelect;
            m_canvasSlider.OnPointerDeselect -= OnPointerDeselect;

            if (m_connectedViewmodel != null)
            {
                m_connectedViewmodel.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// Removes the handler from the previous view model before subscribing to the new one, so
        /// only one view model pushes updates into the bar.
        /// </summary>
        private void OnTargetSet(Talneto.BaselineZ.Platform.Unity.Selection.Selectable selectable)
        {
            if (m_contextMenu.ViewModel is WellBoreViewModel wellBoreViewModel)
            {
                if (m_connectedViewmodel != null)
                {
                    m_connectedViewmodel.PropertyChanged -= OnPropertyChanged;
                }
                m_connectedViewmodel = wellBoreViewModel;
                m_connectedViewmodel.PropertyChanged += OnPropertyChanged;
                // The slider range covers the first to the last station MD. For example, stations
                // from 0 to 2500 allow slider values from 0 to 2500.
                m_playbackSlider.maxValue = m_connectedViewmodel.Item.Stations[^1].MD;
                m_playbackSlider.minValue = m_connectedViewmodel.Item.Stations[0].MD;
                // SetValueWithoutNotify keeps setup from firing OnMDSliderChanged and
                // OnSpeedSliderChanged, which would write these values straight back.
                m_playbackSlider.SetValueWithoutNotify(m_connectedViewmodel.AnimationMD);
                m_speedSlider.maxValue = 100;
                m_speedSlider.minValue = 1;
                m_speedSlider.SetValueWithoutNotify(m_connectedViewmodel.AnimationSpeed);
                m_playButton.SetToggle(m_connectedViewmodel.ShowAnimation);
                m_clippingSphereButton.SetToggle(m_connectedViewmodel.AnimationClippingSphereActive);
                gameObject.SetActive(true);
                // Moves the name label to y = 37 while keeping its current x position.
                m_nameTransform.anchoredPosition = new Vector3(m_nameTransform.localPosition.x, 37, m_nameTransform.localPosition.z);
                OnMDChanged(wellBoreViewModel.AnimationMD);
            }

            // Set even when the target is not a well bore, which unlocks the MD slider handler in
            // either case.
            m_isSliderReady = true;
        }

        /// <summary>
        /// nameof on these members yields the plain property name, for example "AnimationMD", which
        /// is compared against the event's PropertyName.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(m_connectedViewmodel.ShowAnimation))
            {
                m_playButton.SetToggle(m_connectedViewmodel.ShowAnimation);
            }
            else if(e.PropertyName == nameof(m_connectedViewmodel.AnimationSpeed))
            {
                m_speedSlider.SetValueWithoutNotify(m_connectedViewmodel.AnimationSpeed);
            }
            else if(e.PropertyName == nameof(m_connectedViewmodel.AnimationClippingSphereActive))
            {
                m_clippingSphereButton.SetToggle(m_connectedViewmodel.AnimationClippingSphereActive);
            }
            else if(e.PropertyName == nameof(m_connectedViewmodel.AnimationMD))
            {
                OnMDChanged(m_connectedViewmodel.AnimationMD);
            }
        }

        /// <summary>
        /// The UI writes run inside EnsureMainThread. The label shows the value clamped to the
        /// station range: with stations 0 to 2500, a value of 2600 displays as 2500.
        /// </summary>
        private void OnMDChanged(float value)
        {
            m_unityThreadHelperService.EnsureMainThread(() =>
            {
                var mdValue = Mathf.Clamp(value, m_connectedViewmodel.WellBore.Stations[0].MD, m_connectedViewmodel.WellBore.Stations[^1].MD);
                m_playbackSlider.SetValueWithoutNotify(value);
                m_sliderValueText.text = m_unitSystemService.ToDisplayString(mdValue, JewelPropertyTemplate.Depth.Name, 1000);
            });
        }

        private void OnMDSliderChanged(float value)
        {
            if (!m_isSliderReady) return;
            // Slider input goes to the view model, and the resulting AnimationMD change comes back
            // through OnPropertyChanged to update the label.
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.AnimationMD), value);
        }
        
        private void OnSpeedSliderChanged(float value)
        {
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.AnimationSpeed), value);
        }

        /// <summary>
        /// Flips ShowAnimation, then writes AnimationMD back with its current value so that
        /// property is set again through the controller.
        /// </summary>
        private void OnButtonClicked()
        {
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.ShowAnimation), !m_connectedViewmodel.ShowAnimation);
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.AnimationMD), m_connectedViewmodel.AnimationMD);
        }

        private void OnClippingSphereButtonClicked()
        {
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.AnimationClippingSphereActive), !m_connectedViewmodel.AnimationClippingSphereActive);
        }

        /// <summary>
        /// Pauses the animation while the playback slider is being dragged and remembers whether it
        /// was running.
        /// </summary>
        private void OnPointerSelect()
        {
            m_previousAnimationState = m_connectedViewmodel.ShowAnimation;
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.ShowAnimation), false);
        }

        private void OnPointerDeselect()
        {
            // Restores the state saved on select, so an animation that was playing resumes on
            // release.
            ViewModelPropertyController.SetValue(m_connectedViewmodel, nameof(m_connectedViewmodel.ShowAnimation), m_previousAnimationState);
        }
    }
}
