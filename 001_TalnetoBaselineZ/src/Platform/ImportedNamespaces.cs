// Namespaces that files import although none of their types is used by any file
// here; the declarations let those imports resolve.

namespace Talneto.BaselineZ.Platform.Core.ExecutableCommands.Data
{
}

namespace Talneto.BaselineZ.Platform.Data.DynamicProperties
{
}

namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin.Data
{
}

namespace Talneto.BaselineZPlatform.Systems.Trajectories
{
}

namespace Talneto.BaselineZ.Platform.Runtime.Session
{
}

namespace Talneto.BaselineZ.Platform.Unity.Networking.Synchronizing
{
}

namespace Talneto.BaselineZ.Platform.Unity.Event
{
}

namespace Talneto.BaselineZ.Platform.Systems.ObjectManipulation
{
}

namespace Talneto.BaselineZ.Geology.Unity.Menus
{
}

namespace Talneto.BaselineZ.Platform.Unity.Robi.Progress
{
}

namespace Talneto.BaselineZ.Platform.Systems.Notification.Services.Interfaces
{
}

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels.Teleportation
{
}

namespace Talneto.BaselineZPlatform.Signals
{
}

namespace Talneto.BaselineZPlatform.Systems.Signals
{
}

namespace Assets.Talneto.BaselineZ.Platform.Unity.Services.Infrastructure
{
}

namespace Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Page
{
}

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.ThirdParty.Tasks.Extensions
{
}

namespace Talneto.BaselineZPlatform.Platform.Unity.ThirdParty.Tasks.Extensions
{
}

namespace Talneto.BaselineZ.Platform.Unity.Core.Infrastructure.Extensions
{
}

namespace Talneto.BaselineZ.Geology.Systems.Viewer
{
}

namespace Talneto.BaselineZHead.Scripts.UI
{
}

namespace Talneto.BaselineZ.Bootstrapping
{
}

namespace Talneto.BaselineZ.Core.Systems
{
}

namespace Talneto.BaselineZ.Platform.Core.Systems.SelectionConfig
{
}

namespace Talneto.BaselineZ.Platform.Unity.Services.CalculationUpdates
{
}

namespace Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls
{
}

namespace Talneto.BaselineZ.Platform.Unity.Photon.Services
{
}

namespace Talneto.BaselineZPlatform.Platform.Unity.ARRooms.WindowSystem
{
}

namespace Talneto.BaselineZ.Platform.Services
{
}

namespace Talneto.BaselineZ.Platform.Unity.Avatar
{
}

namespace Talneto.BaselineZ.Platform.Unity.Body
{
}

namespace Talneto.BaselineZ.Platform.Collaboration
{
}

namespace Talneto.BaselineZ.Geology.Core.Events
{
}

namespace Talneto.BaselineZ.Platform.Unity.UIControl.TopMenu.Generic
{
}

namespace Talneto.BaselineZHead.Systems.BuildingArea
{
}

namespace Talneto.BaselineZ.Platform.Core.Extensions
{
}

namespace Talneto.BaselineZ.Platform.HEAD.Utils.Extensions
{
}

namespace OVRSimpleJSON
{
}
