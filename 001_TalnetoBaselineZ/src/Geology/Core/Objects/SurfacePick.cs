using System;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A point picked for a surface on a seismic slice.
    /// </summary>
    [Serializable]
    public class SurfacePick
    {
        public Vector3 Location { get; set; }

        public string SliceId { get; set; }

        public int SliceIndex { get; set; }
    }
}
