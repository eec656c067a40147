namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Builds the geology menus.
    /// </summary>
    public class MenuService
    {
    }
}
