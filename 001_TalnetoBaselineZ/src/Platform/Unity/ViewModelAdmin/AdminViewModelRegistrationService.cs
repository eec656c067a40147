using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// Registers the admin view models that group the view models of one kind: one is made for each
    /// type of view model the open project adds, and they go when it closes. A visibility command
    /// shows or hides a kind.
    /// </summary>
    public class AdminViewModelRegistrationService : IAdminViewModelRegistrationService, IAdminViewModelContainer
    {
        private readonly List<AdminViewModel> m_adminViewModels = new List<AdminViewModel>();

        public AdminViewModelRegistrationService(IProjectService projectService, ICommandBusWithSync commandBus)
        {
            projectService.ViewModelAdded += OnViewModelAdded;
            projectService.ProjectViewModelChanged += (sender, e) =>
            {
                if (e.CurrentProjectViewModel == null)
                {
                    m_adminViewModels.Clear();
                }
            };
            commandBus.RegisterHandler<AdminVisibleCommandDto>(OnAdminVisible);
        }

        public IEnumerable<IAdminViewModel> AdminViewModels => m_adminViewModels;

        private void OnViewModelAdded(object sender, ViewModelEventArgs e)
        {
            if (!m_adminViewModels.Any(admin => admin.Check(e.ItemViewModel)))
            {
                m_adminViewModels.Add(new AdminViewModel(e.ItemViewModel.GetType()));
            }
        }

        private Task OnAdminVisible(AdminVisibleCommandDto command)
        {
            m_adminViewModels.First(admin => admin.Guid == command.Guid).ActiveSelf = command.Visible;
            return Task.CompletedTask;
        }
    }
}
