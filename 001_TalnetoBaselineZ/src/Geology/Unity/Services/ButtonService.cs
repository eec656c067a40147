namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Keeps shared buttons in step between users.
    /// </summary>
    public class ButtonService
    {
    }
}
