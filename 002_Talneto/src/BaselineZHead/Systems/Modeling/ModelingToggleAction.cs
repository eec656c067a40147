using System;

namespace Talneto.BaselineZHead.Systems.Modeling
{
    /// <summary>
    /// An action that is on or off; it tells its button when it turns on or off by itself.
    /// </summary>
    public abstract class ModelingToggleAction : ModelingAction
    {
        public event Action<bool> ActionToggled;
    }
}
