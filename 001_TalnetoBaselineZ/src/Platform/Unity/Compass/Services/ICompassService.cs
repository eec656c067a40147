using System;

namespace Talneto.BaselineZ.Platform.Unity.Compass.Services
{
    /// <summary>
    /// The points of interest the compass around the user points to.
    /// </summary>
    public interface ICompassService
    {
        event Action<PointOfInterest> CompassPoIAdded;

        void AddPointOfInterest(PointOfInterest pointOfInterest);
    }
}
