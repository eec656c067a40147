namespace Talneto.BaselineZHead.Systems.ProjectLoading
{
    /// <summary>
    /// Moves the user into the project's space when a project loads.
    /// </summary>
    public class ProjectLoadSpaceTransitionService
    {
    }
}
