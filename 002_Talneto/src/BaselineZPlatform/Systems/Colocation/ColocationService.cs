using System;

namespace Talneto.BaselineZPlatform.Systems.Colocation
{
    public class ColocationService : IColocationService
    {
        public event Action<bool> BeforeColocationActiveChanged;
        public event Action<bool> AfterColocationActiveChanged;
    }
}
