/*
 * Tracks whether the headset menus should be shown and announces each change through OnActive and
 * OnDeactivate. The constructor subscribes to presentation, progress and placement events.
 * Placing, renaming, removing or repositioning a room hides the menus. The end of a progress
 * operation, a finished placement or a project close shows them again. Hiding always happens, but
 * showing goes through Activate, which refuses when the selected role is neither Presenter nor
 * Individual or while the first-time user flow runs, so a show trigger can leave the menus hidden.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.FirstTimeUser;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using System;

namespace Talneto.BaselineZ.Platform.HEAD.Services
{
	public class MenusActiveOnHEADService : IMenusActiveService,
		IProjectCloseHandler,
		IProjectHandler
	{
		public event Action OnActive;
		public event Action OnDeactivate;

		public bool ShouldMenuBeActive
		{
			get { return shouldMenuBeActive; }
		}

		public int ProjectCloseCallbackIndex => 0;
		public bool IsPCUIActive { get; set; }

		private readonly IProgressMonitorService m_progressMonitor;
		private readonly IPresentationSetupService m_presentationService;
		private readonly IFirstTimeUserService m_firstTimeUserService;
		private readonly ISignInService m_signinService;
		private readonly IProjectService m_projectService;
		private readonly AnimationSettings m_animationSettings;
		private readonly IPlacementService m_placementService;
		
		/// <summary>
		/// Starts true, so ShouldMenuBeActive reads true before any event has fired.
		/// </summary>
		private bool shouldMenuBeActive = true;

		public MenusActiveOnHEADService(
			IProgressMonitorService progressMonitor,
			IPresentationSetupService presentationService,
			IFirstTimeUserService firstTimeUserService,
			ISignInService signinService,
			IProjectService projectService,
			AnimationSettings animationSettings,
			IPlacementService placementService)
		{
			m_progressMonitor = progressMonitor;
			m_presentationService = presentationService;
			m_firstTimeUserService = firstTimeUserService;
			m_signinService = signinService;
			m_projectService = projectService;
			m_animationSettings = animationSettings;
			m_placementService = placementService;

			m_presentationService.RoomStatesInitialized += Activate;
			m_presentationService.PresentationRoleChanged += PresentationRoleChanged;
			m_progressMonitor.ProgressTypeUpdated += OnProgressTypeUpdated;
			
			m_placementService.OnRepositionRoom += OnRepositionRoom;
			m_placementService.OnRoomPlaced += OnRoomPlaced;
		}
		
		private void OnRepositionRoom()
		{
			Deactivate();
		}

		private void OnRoomPlaced()
		{
			Activate();
		}

		private void PresentationRoleChanged(PresentationRole _)
		{
			if (!IsVisibleBasedOnPresentationRole())
			{
				Deactivate();
				return;
			}

			// A permitted role is not enough on its own: with no open project, or with a progress
			// operation still running, the current state is kept.
			if (m_projectService.Project == null || m_progressMonitor.ProgressType != ProgressType.None)
			{
				return;
			}

			Activate();
		}

		/// <summary>
		/// Progress types other than the four checked here leave the menu state unchanged, and None
		/// shows the menus only if Activate's guards pass.
		/// </summary>
		private void OnProgressTypeUpdated(ProgressType type)
		{
			if (type == ProgressType.PlaceRoom)
			{
				Deactivate();
			}

			if (type == ProgressType.RenameRoom)
			{
				Deactivate();
			}

			if (type == ProgressType.RemoveRoom)
			{
				Deactivate();
			}

			if (type == ProgressType.None)
			{
				Activate();
			}
		}

		public bool IsVisibleBasedOnPresentationRole()
		{
			return m_presentationService.SelectedPresentationRole == PresentationRole.Presenter ||
			       m_presentationService.SelectedPresentationRole == PresentationRole.Individual;
		}

		private void Activate()
		{
			if (!IsVisibleBasedOnPresentationRole() || m_firstTimeUserService.RunningFirstTimeUserFlow)
			{
				return;
			}

			shouldMenuBeActive = true;
			OnActive?.Invoke();
		}

		private void Deactivate()
		{
			shouldMenuBeActive = false;
			OnDeactivate?.Invoke();
		}

		public void OnProjectClose()
		{
			// Waits ShowPanelDelay, then checks again that no project is open and no progress
			// runs, so a project opened or an operation started during the delay keeps the menus
			// as they are.
			Singleton<UnityThreadHelperService>.Instance.InvokeAfterTime(m_animationSettings.ShowPanelDelay, () =>
			{
				if (m_progressMonitor.ProgressType == ProgressType.None &&
				    m_projectService.Project == null)
				{
					Activate();
				}
			});
		}

		public void ForceActive(bool isForcedActive)
		{
			throw new NotImplementedException("This method is not implemented on HEAD");
		}
	}
}
