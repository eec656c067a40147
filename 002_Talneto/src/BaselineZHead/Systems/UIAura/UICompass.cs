/*
 * Creates one PointOfInterestPointer per compass point of interest. Each CompassPoIAdded event
 * instantiates the prefab under PointersParent and hands it the PoI data. From then on the pointer
 * handles its own fading, tracking and removal.
 */
using Talneto.BaselineZ.Platform.Unity.Compass;
using Talneto.BaselineZ.Platform.Unity.Compass.Services;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura
{
    public class UICompass : MonoBehaviour
    {
        public Transform PointersParent;
        public PointOfInterestPointer CompassPointerPrefab;
        
        private ICompassService m_uiCompassService;

        public int ProjectCloseCallbackIndex => 100;

        [Inject]
        public void Construct(ICompassService compassService)
        {
            m_uiCompassService = compassService;
        }
        
        private void Awake()
        {
            m_uiCompassService.CompassPoIAdded += OnCompassPoIAdded;
        }

        private void OnDestroy()
        {
            m_uiCompassService.CompassPoIAdded -= OnCompassPoIAdded;
        }

        private void OnCompassPoIAdded(PointOfInterest poiData)
        {
            var newPointer = Instantiate(CompassPointerPrefab, PointersParent);
            newPointer.Initialize(poiData);
        }
    }
}
