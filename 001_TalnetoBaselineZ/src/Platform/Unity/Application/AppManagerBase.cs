/*
 * Runs one startup sequence from a MonoBehaviour's Awake: the subclass sets up its application and
 * configuration first, then platform services, geology services and the geology app's datasets are
 * set up, in that order.
 */
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    public abstract class AppManagerBase : MonoBehaviour
    {
        [Header("Application Information")]
        [Tooltip("What is the application icon?")]
        public Sprite AppIcon;
        [Tooltip("What is the application information image?")]
        public Sprite InfoImage;

        protected abstract void SetupApplication();

        protected abstract void SetupConfiguration();

        public virtual void Awake()
        {
            SetupApplication();
            SetupConfiguration();

            ApplicationServices.SetupServices();

            Geology.Unity.Application.GeologyServices.SetupServices();

            Apps.GeologyApp.GeologyAppConfiguration.SetupDatasets();
        }

    }
}
