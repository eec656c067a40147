using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels
{
    /// <summary>
    /// View model for a well bore: its logs and the animation that runs down its path.
    /// </summary>
    [Serializable]
    public class WellBoreViewModel : ItemViewModel<WellBore>
    {
        private float m_animationMD;
        private float m_animationSpeed = 50f;
        private bool m_showAnimation;
        private bool m_animationClippingSphereActive;

        public WellBoreViewModel(WellBore wellBore, IScalingService scalingService, IDisplayService displayService, IProjectService projectService, IUnitSystemService unitSystemService, DefaultVisibilitySettings visibility, IColorSetService colorSetService, IUnityThreadHelperService threadHelper, ICommandBusWithSync commandBusWithSync) : base(wellBore, scalingService, displayService, projectService, unitSystemService, visibility, colorSetService, threadHelper, commandBusWithSync)
        {
        }

        /// <summary>
        /// The logs of the well's log sets.
        /// </summary>
        public IReadOnlyList<LogViewModel> Logs => GetViewModels<LogViewModel>(item => item is Log && item.Parent?.Parent == Item);

        public WellBore WellBore => Item;

        /// <summary>
        /// The measured depth the animation has reached.
        /// </summary>
        public float AnimationMD { get => m_animationMD; set => SetProperty(ref m_animationMD, value); }

        /// <summary>
        /// Metres of measured depth a second.
        /// </summary>
        public float AnimationSpeed { get => m_animationSpeed; set => SetProperty(ref m_animationSpeed, value); }

        /// <summary>
        /// Whether the animation plays.
        /// </summary>
        public bool ShowAnimation { get => m_showAnimation; set => SetProperty(ref m_showAnimation, value); }

        public bool AnimationClippingSphereActive { get => m_animationClippingSphereActive; set => SetProperty(ref m_animationClippingSphereActive, value); }
    }
}
