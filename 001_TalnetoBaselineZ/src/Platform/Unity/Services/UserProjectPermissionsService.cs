using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using System.Linq;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// A service that handles the specific permissions of a user.
    /// </summary>
    public class UserProjectPermissionsService : IUserProjectPermissionsService
    {
        #region Private members

        private readonly ILicenseRightsService m_licenseService;
        private readonly IBaselineZCloudService m_baselineZCloudService;
        private readonly IProjectService m_projectService;
        #endregion

        #region Constructor

        public UserProjectPermissionsService(ILicenseRightsService licenseService, IBaselineZCloudService baselineZCloudService, IProjectService projectService)
        {
            m_licenseService = licenseService;
            m_baselineZCloudService = baselineZCloudService;
            m_projectService = projectService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the current user has permissions for a role.
        /// </summary>
        public bool IsRole(ProjectMemberType projectMemberType)
        {
            // Looks up the current account by id among the selected project's participants, so a
            // selected project with a participant list is required.
            return m_projectService.SelectedProject.Participants.FirstOrDefault((ProjectMemberModel participant) => participant.Id == m_baselineZCloudService.Account.Current.Id).Type == projectMemberType;
        }

        /// <summary>
        /// Determines whether the current user has permissions for a spectator mode.
        /// </summary>
        public bool HasPermissionToToggleBetweenSpectatorMode()
        {
            // Only the owner of the active cloud project may toggle; with no active project the
            // answer is false.
            return m_baselineZCloudService.Projects.ActiveProject != null && m_baselineZCloudService.Projects.ActiveProject.IsOwner;
        }

        /// <summary>
        /// Determines whether the current user has permissions for the presentation.
        /// </summary>
        public bool HasPresentationCreationPermission()
        {
            // The cloud-side active project and the locally selected project must both exist; if
            // either is missing, permission is denied.
            if (m_baselineZCloudService.Projects.ActiveProject == null)
                return false;

            if(m_projectService.SelectedProject == null)
                return false;

            bool isOwner = m_baselineZCloudService.Projects.ActiveProject.IsOwner;

            // On a demo project, a non-owner gets permission only as an admin, whatever the
            // license rights.
            if(isOwner == false && m_projectService.SelectedProject.IsDemo)
                return m_baselineZCloudService.Account.IsAdmin();

            // Otherwise both the license right and ownership are needed.
            return m_licenseService.HasUserPresentationCreationRights() && isOwner;
        }

        /// <summary>
        /// Determines whether the current user can save any modifications made to the current project.
        /// </summary>
        /// <returns><c>True</c> if the user is allowed to save, otherwise <c>false</c>.</returns>
        public bool CanSave()
        {
            if (m_projectService.SelectedProject == null)
                return false;
            // Checked here because IsRole below reads the participant list.
            if (m_projectService.SelectedProject.Participants == null)
                return false;
            // Demo projects and ProjectMemberType3 members can never save.
            return !m_projectService.SelectedProject.IsDemo && !IsRole(ProjectMemberType.ProjectMemberType3);
        }

        #endregion
    }
}
