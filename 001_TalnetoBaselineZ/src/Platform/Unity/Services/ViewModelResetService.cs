using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// A service able to reset a certain ViewModel of the project using <see cref="IDefaultable"/>.
    /// </summary>
    public class ViewModelResetService : IResetService
    {
        #region Consts

        /// <summary>
        /// Sender and handler both key on this string, so every participant must use the same
        /// value.
        /// </summary>
        public static string cmdResetViewModel = "ResetViewModel";

        #endregion

        #region Protected members

        protected IGenericCommandDataService m_genericCommandService;
        protected IProjectService m_projectService;

        #endregion

        #region Constructor

        public ViewModelResetService(IGenericCommandDataService genericCommandService,
            IProjectService projectService)
        {
            m_genericCommandService = genericCommandService;
            m_projectService = projectService;

            // The local reset runs only from this handler, when the command arrives; the public
            // ResetViewModel only sends it.
            m_genericCommandService.RegisterHandler<string>(cmdResetViewModel, (string id) =>
            {
                ResetViewModel(id);
            });
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends the reset command for the given ViewModel.
        /// </summary>
        public void ResetViewModel(IItemViewModel itemViewModel)
        {
            // The item id travels as text; receivers look the view model up by that string.
            m_genericCommandService.SendData(cmdResetViewModel, itemViewModel.Item.ItemId.ToString());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calls the reset on obtained ViewModel, if possible.
        /// </summary>
        private void ResetViewModel(string id)
        {
            (m_projectService.ProjectViewModel.GetViewModel(id) as IDefaultable)?.ResetToDefaults();
        }

        #endregion
    }
}
