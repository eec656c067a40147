/*
 * Holds one scene-persistent set of service references that Zenject fills through an injected
 * method, so older code can reach the services through the Singleton instance instead of being
 * injected itself.
 */
using System;
using Zenject;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Utils;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    /// <summary>
    /// A reference to all globally managed references.
    /// </summary>
    [Obsolete("Use zenject instead")]
    public class SceneReferences : Singleton<SceneReferences>
    {
        public PhotonLobby PhotonLobby;
        public INavigationService Navigation;
        public ICrossSectionUpdateService CrossSectionUpdater;
        public IGameObjectLoadingService GameObjectLoadingService;


        private void Awake()
        {
            base.Awake();
            // Keeps this object, and the references it holds, alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Zenject calls this method-injection point with its bound instances, overwriting whatever
        /// the public fields held before.
        /// </summary>
        [Inject]
        public void MonoConstructor(PhotonLobby photonLobby, INavigationService navigation, ICrossSectionUpdateService crossSectionUpdater, IGameObjectLoadingService gameObjectLoadingService)
        {
            PhotonLobby = photonLobby;
            Navigation = navigation;
            CrossSectionUpdater = crossSectionUpdater;
            GameObjectLoadingService = gameObjectLoadingService;
        }
    }
}
