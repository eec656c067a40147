using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Connections
{
    /// <summary>
    /// Connects a 3D object of a core, such as its photograph on a pop-up, to the core's view
    /// model; the object's renderer shows while the core is shown.
    /// </summary>
    public class Core3DObjectViewModelConnection : MonoBehaviour, IViewModelConnection
    {
        private MeshRenderer m_meshRenderer;
        private IProjectService m_projectService;

        public object ViewModel { get; private set; }

        [Inject]
        private void Construct(MeshRenderer meshRenderer, IProjectService projectService)
        {
            m_meshRenderer = meshRenderer;
            m_projectService = projectService;
        }

        public Task SetViewModelToCore(ICore core)
        {
            ViewModel = m_projectService.ProjectViewModel.GetViewModel(core.ItemId);
            m_meshRenderer.enabled = ViewModel is IGameObjectViewModel shown && shown.ActiveSelf;
            return Task.CompletedTask;
        }
    }
}
