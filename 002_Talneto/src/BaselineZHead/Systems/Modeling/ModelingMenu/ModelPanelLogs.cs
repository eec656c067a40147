/*
 * Wires a single button so that each click makes the well DLS controller run Calculate. The
 * controller comes from Zenject injection.
 */
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Pointer.Seismic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class ModelPanelLogs : MonoBehaviour
    {
        [SerializeField] private Button m_dlsLogButton;

        IWellDLSController m_wellDLSController;

        [Inject]
        void Construct(IWellDLSController wellDLSController)
        {
            m_wellDLSController = wellDLSController;
        }


        void Awake()
        {
            // The listener is added here and removed in OnDestroy, so it is registered for exactly
            // as long as the component exists.
            m_dlsLogButton.onClick.AddListener(CreateDLSLog);
        }

        private void OnDestroy()
        {
            m_dlsLogButton.onClick.RemoveListener(CreateDLSLog);
        }

        void CreateDLSLog()
        {
            m_wellDLSController.Calculate();
        }

    }
}
