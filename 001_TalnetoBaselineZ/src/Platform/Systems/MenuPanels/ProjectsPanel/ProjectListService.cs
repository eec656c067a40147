namespace Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel
{
    /// <summary>
    /// The list of projects the user can open.
    /// </summary>
    public class ProjectListService
    {
    }
}
