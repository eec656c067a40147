namespace Talneto.BaselineZHead.Systems.Modeling
{
    /// <summary>
    /// A toggle action that stays on across modelling menus: while RetentionRequirement names it,
    /// a menu that shows it turns it on again.
    /// </summary>
    public abstract class ModelingToggleActionWithRetention : ModelingToggleAction
    {
        /// <summary>
        /// The name of the action to keep on, or empty.
        /// </summary>
        public static string RetentionRequirement = string.Empty;

        public void ValidateRetention()
        {
            if (RetentionRequirement == name)
            {
                OnClick();
            }
        }
    }
}
