namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The panels that the user's licence opens.
    /// </summary>
    public class LicenseConfiguration
    {
        public bool ModelingPanel { get; set; }
    }
}
