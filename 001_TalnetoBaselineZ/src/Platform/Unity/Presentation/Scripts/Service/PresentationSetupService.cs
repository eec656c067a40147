using System;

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
