namespace Talneto.BaselineZPlatform.Systems.Probe
{
    /// <summary>
    /// A view model whose values the probe can read.
    /// </summary>
    public interface IProbeTarget
    {
    }
}
