/*
 * Keeps the concept modeling service's ModelingActive flag in step with whether this panel is
 * enabled. On disable it also cancels any active modeling mode, clearing the flag before the
 * cancel runs.
 */
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class ModelingPanel : MonoBehaviour
    {
        IConceptModelingService m_conceptModelingService;

        [Inject]
        void Construct(IConceptModelingService conceptModelingService)
        {
            m_conceptModelingService = conceptModelingService;
        }

        private void OnEnable()
        {
            m_conceptModelingService.ModelingActive = true;
        }

        private void OnDisable()
        {
            m_conceptModelingService.ModelingActive = false;
            m_conceptModelingService.CancelModelingMode();
        }
    }
}
