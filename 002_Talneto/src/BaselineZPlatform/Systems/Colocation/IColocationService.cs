using System;

namespace Talneto.BaselineZPlatform.Systems.Colocation
{
    /// <summary>
    /// Tells before and after the colocation with the users in the same physical room is switched.
    /// </summary>
    public interface IColocationService
    {
        event Action<bool> BeforeColocationActiveChanged;

        event Action<bool> AfterColocationActiveChanged;

        event Action<bool> ColocationActiveChanged;

        bool IsColocationActive { get; }
    }
}
