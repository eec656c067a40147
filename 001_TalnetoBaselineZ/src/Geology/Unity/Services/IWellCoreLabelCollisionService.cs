using Talneto.BaselineZ.Geology.Unity.Viewer.Label;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Groups the labels of an active core set's cores that collide.
    /// </summary>
    public interface IWellCoreLabelCollisionService
    {
        void AddLabel(Item coreSet, WellCoreLabelHelper label);

        void CoreSetActivated(Item coreSet);

        void CoreSetDeactivated(Item coreSet);
    }
}
