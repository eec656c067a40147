namespace Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts
{
    /// <summary>
    /// The screens of the AR app.
    /// </summary>
    public enum MenuNavigationStateEnum
    {
        ProjectList,
        ProjectDetails,
        ProjectView
    }
}
