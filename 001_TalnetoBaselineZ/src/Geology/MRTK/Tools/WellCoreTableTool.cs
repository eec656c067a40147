using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Tools;
using UnityEngine;
using Zenject;
using WellCore = Talneto.BaselineZ.Geology.Core.Objects.Core;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// The tool that shows the cores of the project in a table: turned on, it lays out a model of
    /// each core in a row, from the shallowest; turned off, it clears the table.
    /// </summary>
    public class WellCoreTableTool : ToolBase, IProjectCloseHandler
    {
        [SerializeField] private float m_spacing = 0.15f;

        private IToolService m_toolService;
        private IProjectService m_projectService;
        private WellCoreItemFactory m_wellCoreItemFactory;

        public int ProjectCloseCallbackIndex => 0;

        [Inject]
        private void Construct(IToolService toolService, IProjectService projectService, WellCoreItemFactory wellCoreItemFactory)
        {
            m_toolService = toolService;
            m_projectService = projectService;
            m_wellCoreItemFactory = wellCoreItemFactory;
            m_toolService.ToolChanged += OnToolChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_toolService.ToolChanged -= OnToolChanged;
        }

        /// <summary>
        /// A closing project's table is cleared and the tool turned off.
        /// </summary>
        public void OnProjectClose()
        {
            m_toolService.ToggleTool<WellCoreTableTool>(false);
        }

        private void OnToolChanged(object sender, ToolEventArgs e)
        {
            if (e.ToolToActivate != typeof(WellCoreTableTool))
            {
                return;
            }

            foreach (Transform model in transform)
            {
                Destroy(model.gameObject);
            }

            if (!e.State || m_projectService.Project == null)
            {
                return;
            }

            var cores = m_projectService.Project.Items.OfType<WellCore>().OrderBy(core => core.MD).ToList();
            for (int i = 0; i < cores.Count; i++)
            {
                var model = m_wellCoreItemFactory.Create(new WellCoreItem(cores[i].ItemId) { Name = cores[i].Name });
                model.transform.SetParent(transform, false);
                model.transform.localPosition = new Vector3(i * m_spacing, 0f, 0f);
            }
        }
    }
}
