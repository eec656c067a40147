using System;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A survey station of a well: measured depth, inclination from vertical and azimuth from north
    /// (degrees), and the position the well's calculation method gives it.
    /// </summary>
    [Serializable]
    public class Station
    {
        public float MD { get; set; }

        public float Inclination { get; set; }

        public float Azimuth { get; set; }

        public Vector3 Location { get; set; }
    }
}
