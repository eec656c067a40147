/*
 * Passes each added point of interest to the current CompassPoIAdded listeners; none is kept, so
 * later listeners miss it.
 */
using System;

namespace Talneto.BaselineZ.Platform.Unity.Compass.Services
{
    public class CompassService : ICompassService
    {
        public event Action<PointOfInterest> CompassPoIAdded;

        public void AddPointOfInterest(PointOfInterest pointOfInterest)
        {
            CompassPoIAdded?.Invoke(pointOfInterest);
        }
    }
}
