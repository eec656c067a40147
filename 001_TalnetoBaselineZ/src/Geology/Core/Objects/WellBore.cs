using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Platform.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A drilled or planned well path: its survey stations from the wellhead (Location) down, and
    /// the method that positions them.
    /// </summary>
    public class WellBore : Item
    {
        public WellBore(ItemId id) : base(id) { }

        public List<Station> Stations { get; set; } = new List<Station>();

        public TRAJECTORY_ALGORITHM TrajectoryAlgorithm { get; set; }

        /// <summary>
        /// The station nearest the location; a well without a survey has one at its wellhead.
        /// </summary>
        public Station GetNearestStation(Vector3 location)
        {
            return Stations.OrderBy(station => (station.Location - location).sqrMagnitude).FirstOrDefault() ?? new Station { Location = Location };
        }
    }
}
