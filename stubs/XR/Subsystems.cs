// Stand-in for UnityEngine.Pose, ISubsystem and SubsystemManager (Unity engine, subsystems module) as
// the XR packages use them: SubsystemManager lists the subsystems that exist (created by the host or by
// a loader) until they are destroyed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Pose : IEquatable<Pose>
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public static Pose identity => new Pose(Vector3.zero, Quaternion.identity);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>This pose, taken as local to <paramref name="lhs"/>, in the space lhs is in.</summary>
        public Pose GetTransformedBy(Pose lhs) => new Pose(lhs.position + lhs.rotation * position, lhs.rotation * rotation);

        public Pose GetTransformedBy(Transform lhs) => new Pose(lhs.TransformPoint(position), lhs.rotation * rotation);

        public bool Equals(Pose other) => position == other.position && rotation == other.rotation;
        public override bool Equals(object obj) => obj is Pose other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(position, rotation);
        public static bool operator ==(Pose a, Pose b) => a.Equals(b);
        public static bool operator !=(Pose a, Pose b) => !a.Equals(b);
        public override string ToString() => $"({position}, {rotation})";
    }

    public interface ISubsystem
    {
        bool running { get; }
        void Start();
        void Stop();
        void Destroy();
    }

    public static class SubsystemManager
    {
        private static readonly List<ISubsystem> s_subsystems = new List<ISubsystem>();

        /// <summary>Fills the list with every existing subsystem of type T, in creation order.</summary>
        public static void GetSubsystems<T>(List<T> subsystems) where T : ISubsystem
        {
            if (subsystems == null) throw new ArgumentNullException(nameof(subsystems));
            subsystems.Clear();
            lock (s_subsystems) subsystems.AddRange(s_subsystems.OfType<T>());
        }

        /// <summary>Stand-in: makes a created subsystem findable, as creating one from its descriptor does.</summary>
        public static void AddSubsystem(ISubsystem subsystem)
        {
            lock (s_subsystems)
            {
                if (!s_subsystems.Contains(subsystem)) s_subsystems.Add(subsystem);
            }
        }

        /// <summary>Stand-in: forgets a destroyed subsystem.</summary>
        public static void RemoveSubsystem(ISubsystem subsystem)
        {
            lock (s_subsystems) s_subsystems.Remove(subsystem);
        }
    }
}
