namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// The survey calculation that turns a well's stations (depth, inclination, azimuth) into
    /// positions.
    /// </summary>
    public enum TRAJECTORY_ALGORITHM
    {
        MINIMUM_CURVATURE,
        BALANCED_TANGENTIAL,
        AVERAGE_ANGLE,
        TANGENTIAL
    }
}
