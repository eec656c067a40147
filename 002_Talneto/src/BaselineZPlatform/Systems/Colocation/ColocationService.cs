using System;

namespace Talneto.BaselineZPlatform.Systems.Colocation
{
    public class ColocationService : IColocationService
    {
        public event Action<bool> BeforeColocationActiveChanged;
        public event Action<bool> AfterColocationActiveChanged;
        public event Action<bool> ColocationActiveChanged;

        public bool IsColocationActive { get; private set; }
    }
}
