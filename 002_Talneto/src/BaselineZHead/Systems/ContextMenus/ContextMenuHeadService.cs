/*
 * Opens head context menus in response to requests. The constructor subscribes OpenMenu to the
 * request service's OnOpenMenuRequested event, and Dispose removes that subscription. Each request
 * maps a ContextMenuType to a prefab from the ContextMenuHeadPrefabs asset. It then creates an
 * instance through the injected factory, initializes it with the selected object and hands it to
 * the caller's callback.
 */
using System;
using Talneto.BaselineZ.Geology.Unity.Menus;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Robi.Progress;
using Talneto.BaselineZ.Platform.Unity.Selection;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class ContextMenuHeadService : IContextMenuHeadService, IDisposable
    {
        private IContextMenuRequestService m_menuRequestService;
        private IConceptModelingService m_modelingService;
        private ContextMenuHeadPrefabs m_menuPrefabs;
        private ContextMenuBase.Factory m_factory;

        public ContextMenuHeadService(IContextMenuRequestService menuRequestService, 
            IConceptModelingService modelingService, 
            ContextMenuHeadPrefabs menuPrefabs,
            ContextMenuBase.Factory factory)
        {
            m_menuRequestService = menuRequestService;
            m_modelingService = modelingService;
            m_menuPrefabs = menuPrefabs;
            m_factory = factory;

            // The subscription is made here and removed only in Dispose, so a service that is
            // never disposed keeps receiving requests.
            m_menuRequestService.OnOpenMenuRequested += OpenMenu;
        }

        /// <summary>
        /// Order matters: the menu is initialized with the selectable before the callback runs, so
        /// callers receive a menu that already has its target. The callback may be null.
        /// </summary>
        public void OpenMenu(Selectable selectable, ContextMenuType contextMenuType, Action<ContextMenuBase> callback)
        {
            var prefab = GetMenuPrefab(contextMenuType);

            var menuHead = m_factory.Create(prefab);
            
            menuHead.Initialize(selectable);
            
            callback?.Invoke(menuHead);
        }

        /// <summary>
        /// Each of the seven handled types maps to exactly one prefab field; any other enum value
        /// throws NotImplementedException instead of returning a menu.
        /// </summary>
        private ContextMenuBase GetMenuPrefab(ContextMenuType contextMenuType)
        {
            switch (contextMenuType)
            {
                case ContextMenuType.Image:
                    return m_menuPrefabs.ImageMenuPrefab;
                case ContextMenuType.Video:
                    return m_menuPrefabs.VideoMenuPrefab;
                case ContextMenuType.PDF:
                    return m_menuPrefabs.PDFMenuPrefab;
                case ContextMenuType.Model3D:
                    return m_menuPrefabs.Model3DMenuPrefab;
                case ContextMenuType.Core:
                    return m_menuPrefabs.CoreMenuPrefab;
                case ContextMenuType.GeoModelBasic:
                    return m_menuPrefabs.GeoModelBasicPrefab;
                case ContextMenuType.Grid3DModel:
                    return m_menuPrefabs.Grid3DPrefab;
                default:
                    throw new NotImplementedException($"This {nameof(ContextMenuType)} ({contextMenuType}) doest not have a prefab assigned yet");
            }
        }

        public void Dispose()
        {
            m_menuRequestService.OnOpenMenuRequested -= OpenMenu;
        }
    }
}
