using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    /// <summary>
    /// Puts the geological model and the player back in place when a transition enters a world
    /// that forces a player reset.
    /// </summary>
    public class WorldTransitionResetGeoModelService
    {
        private readonly IPlacementService m_placementService;
        private readonly IDeviceSettingsService m_deviceSettingsService;

        public WorldTransitionResetGeoModelService(IWorldTransitionService worldTransitionService, IPlacementService placementService,
            IDeviceSettingsService deviceSettingsService)
        {
            m_placementService = placementService;
            m_deviceSettingsService = deviceSettingsService;
            worldTransitionService.OnMiddleTransition += OnMiddleTransition;
        }

        private void OnMiddleTransition(TransitionParameters parameters)
        {
            if (parameters.ContainerTo.ForcePlayerReset)
            {
                m_placementService.ResetProjectCollection();
                m_deviceSettingsService.ResetPlayer();
            }
        }
    }
}
