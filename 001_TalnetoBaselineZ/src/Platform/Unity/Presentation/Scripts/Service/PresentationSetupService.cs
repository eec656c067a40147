using System;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// The room's presentation set-up. A user starts on their own (Individual) until a presentation
    /// gives them another role.
    /// </summary>
    public class PresentationSetupService : IPresentationSetupService
    {
        private PresentationRole m_selectedPresentationRole = PresentationRole.Individual;

        public event Action RoomStatesInitialized;
        public event Action<RoomPresentation> PresentationImporterStarted;
        public event Action ManualUpdateFinished;
        public event Action<PresentationRole> PresentationRoleChanged;
        public event Action<PresentationFeatures> OnFeaturesUpdated;

        public bool IsPresentationRoom { get; set; }

        public bool IsPresentationPublished { get; set; }

        public bool DoEnableControls { get; set; }

        public PresentationRole SelectedPresentationRole
        {
            get => m_selectedPresentationRole;
            set
            {
                if (m_selectedPresentationRole == value)
                {
                    return;
                }

                m_selectedPresentationRole = value;
                PresentationRoleChanged?.Invoke(value);
            }
        }
    }
}
