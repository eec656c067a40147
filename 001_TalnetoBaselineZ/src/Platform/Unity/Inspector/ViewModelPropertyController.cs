namespace Talneto.BaselineZ.Platform.Unity.Inspector
{
    /// <summary>
    /// The way the user's controls write a view model's property, by its name.
    /// </summary>
    public static class ViewModelPropertyController
    {
        public static void SetValue(object viewModel, string propertyName, object value)
        {
            viewModel.GetType().GetProperty(propertyName).SetValue(viewModel, value);
        }
    }
}
