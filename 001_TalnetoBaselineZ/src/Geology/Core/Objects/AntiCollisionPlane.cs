using Talneto.BaselineZ.Platform.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A plane between two wells, at their closest approach (Location), facing from the first to
    /// the second, that other wells must keep clear of.
    /// </summary>
    public class AntiCollisionPlane : Surface
    {
        public AntiCollisionPlane(ItemId id) : base(id) { }

        public WellBore FirstWellBore { get; set; }

        public WellBore SecondWellBore { get; set; }

        public Vector3 Normal { get; set; }

        /// <summary>
        /// The distance between the wells at their closest approach, in metres.
        /// </summary>
        public float Distance { get; set; }
    }
}
