using System;

namespace Talneto.BaselineZPlatform.Systems.Colocation
{
    /// <summary>
    /// Colocation with the users in the same physical room: whether it is on, the anchor this device
    /// saved for it, and the alignment to a joined session's anchor.
    /// </summary>
    public interface IColocationService
    {
        event Action<bool> BeforeColocationActiveChanged;

        event Action<bool> ColocationActiveChanged;

        event Action<bool> AfterColocationActiveChanged;

        event Action ColocationJoinRequested;

        event Action<AlignmentInfo> ColocationAlignmentUpdated;

        bool IsColocationActive { get; }

        Guid SavedSpatialAnchorID { get; }

        void StartHosting();

        void SaveSpatialAnchorID(Guid id);

        void UpdateAlignment(AlignmentInfo alignment);
    }
}
