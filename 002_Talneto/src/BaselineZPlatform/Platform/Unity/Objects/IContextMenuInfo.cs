using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZPlatform.Platform.Unity.Objects
{
    /// <summary>
    /// Gives a context menu the information about its target that the menu's info panel shows.
    /// </summary>
    public interface IContextMenuInfo
    {
        /// <summary>
        /// Raised with the new items when the information, or the way it is shown, changes.
        /// </summary>
        event Action<List<IInformationItem>> InformationUpdated;

        bool TryGetInformationItems(out List<IInformationItem> informationItems);
    }
}
