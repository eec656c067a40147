using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// The standard well-path calculations: stations along a curve-and-hold design, their positions
    /// by a survey calculation method, and the dogleg severity between them. Project coordinates
    /// are x east, y up and z north; angles are in degrees.
    /// </summary>
    public class WellCalculationService
    {
        /// <summary>
        /// The station spacing, and the course length dogleg severity is given per.
        /// </summary>
        public const float CourseLength = 30f;

        /// <summary>
        /// Positions the stations from the wellhead (Location) by the well's calculation method.
        /// </summary>
        public void CalculatePositions(WellBore wellBore)
        {
            var position = wellBore.Location;
            for (int i = 0; i < wellBore.Stations.Count; i++)
            {
                if (i > 0)
                {
                    position += Step(wellBore.Stations[i - 1], wellBore.Stations[i], wellBore.TrajectoryAlgorithm);
                }
                wellBore.Stations[i].Location = position;
            }
        }

        /// <summary>
        /// Stations from start (included), heading along direction at startMD, that turn towards the
        /// target on an arc of turnRadius (tighter where the target needs it) and then hold straight
        /// to it: one every CourseLength, one at the end of the turn and one at the target.
        /// </summary>
        public List<Station> CurveAndHold(Vector3 start, Vector3 direction, float startMD, Vector3 target, float turnRadius)
        {
            var u = direction.normalized;
            var d = target - start;
            float a = Vector3.Dot(d, u);
            var across = d - u * a;
            float b = across.magnitude;
            bool turns = b > 1e-3f;
            var w = turns ? across / b : Vector3.zero;
            float radius = turns ? Mathf.Min(turnRadius, (a * a + b * b) / (2f * b)) : turnRadius;
            float theta = turns ? Mathf.Repeat(Mathf.Acos(Mathf.Clamp(-radius / new Vector2(b - radius, a).magnitude, -1f, 1f)) - Mathf.Atan2(a, b - radius), 2f * Mathf.PI) : 0f;
            float turn = radius * theta;
            float total = turn + (d - u * (radius * Mathf.Sin(theta)) - w * (radius * (1f - Mathf.Cos(theta)))).magnitude;

            var lengths = new List<float> { turn, total };
            for (float s = 0f; s < total; s += CourseLength)
            {
                lengths.Add(s);
            }
            lengths.Sort();
            return lengths.Where((s, i) => i == 0 || s - lengths[i - 1] > 0.01f).Select(s =>
            {
                float angle = Mathf.Min(s, turn) / radius;
                var heading = u * Mathf.Cos(angle) + w * Mathf.Sin(angle);
                return new Station
                {
                    MD = startMD + s,
                    Inclination = Mathf.Acos(Mathf.Clamp(-heading.y, -1f, 1f)) * Mathf.Rad2Deg,
                    Azimuth = Mathf.Repeat(Mathf.Atan2(heading.x, heading.z) * Mathf.Rad2Deg, 360f)
                };
            }).ToList();
        }

        public Vector3 Direction(Station station)
        {
            return Unit(station.Inclination, station.Azimuth);
        }

        /// <summary>
        /// The dogleg severity from one station to the next, in degrees per CourseLength.
        /// </summary>
        public float DoglegSeverity(Station from, Station to)
        {
            float length = to.MD - from.MD;
            return length > 0f ? Vector3.Angle(Direction(from), Direction(to)) * CourseLength / length : 0f;
        }

        private Vector3 Step(Station from, Station to, TRAJECTORY_ALGORITHM algorithm)
        {
            float length = to.MD - from.MD;
            switch (algorithm)
            {
                case TRAJECTORY_ALGORITHM.TANGENTIAL:
                    return Direction(to) * length;
                case TRAJECTORY_ALGORITHM.AVERAGE_ANGLE:
                    return Unit((from.Inclination + to.Inclination) / 2f, from.Azimuth + Mathf.DeltaAngle(from.Azimuth, to.Azimuth) / 2f) * length;
                default:
                    var step = (Direction(from) + Direction(to)) * (length / 2f);
                    float dogleg = Vector3.Angle(Direction(from), Direction(to)) * Mathf.Deg2Rad;
                    return algorithm == TRAJECTORY_ALGORITHM.MINIMUM_CURVATURE && dogleg > 1e-4f ? step * (2f / dogleg * Mathf.Tan(dogleg / 2f)) : step;
            }
        }

        /// <summary>
        /// The unit direction of an inclination from straight down and an azimuth from north.
        /// </summary>
        private static Vector3 Unit(float inclination, float azimuth)
        {
            float i = inclination * Mathf.Deg2Rad, a = azimuth * Mathf.Deg2Rad;
            return new Vector3(Mathf.Sin(i) * Mathf.Sin(a), -Mathf.Cos(i), Mathf.Sin(i) * Mathf.Cos(a));
        }
    }
}
