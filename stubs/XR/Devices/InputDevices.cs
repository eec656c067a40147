// Stand-in for UnityEngine.XR input devices (Unity XR module): the devices are the ones the host
// registers and feeds (SimulatedDevice); with none registered every lookup finds an invalid device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR
{
    public enum XRNode
    {
        LeftEye = 0, RightEye = 1, CenterEye = 2, Head = 3, LeftHand = 4, RightHand = 5,
        GameController = 6, TrackingReference = 7, HardwareTracker = 8
    }

    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
        None = 0, HeadMounted = 1 << 0, Camera = 1 << 1, HeldInHand = 1 << 2, HandTracking = 1 << 3,
        EyeTracking = 1 << 4, TrackedDevice = 1 << 5, Controller = 1 << 6, TrackingReference = 1 << 7,
        Left = 1 << 8, Right = 1 << 9, Simulated = 1 << 10
    }

    /// <summary>Which parts of a device's pose are currently tracked.</summary>
    [Flags]
    public enum InputTrackingState : uint
    {
        None = 0, Position = 1 << 0, Rotation = 1 << 1, Velocity = 1 << 2, AngularVelocity = 1 << 3,
        Acceleration = 1 << 4, AngularAcceleration = 1 << 5, All = (1 << 6) - 1
    }

    /// <summary>Names one feature of a device together with its value type.</summary>
    public struct InputFeatureUsage<T> : IEquatable<InputFeatureUsage<T>>
    {
        public InputFeatureUsage(string usageName) { name = usageName; }

        public string name { get; }

        public bool Equals(InputFeatureUsage<T> other) => name == other.name;
        public override bool Equals(object obj) => obj is InputFeatureUsage<T> other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public static bool operator ==(InputFeatureUsage<T> a, InputFeatureUsage<T> b) => a.Equals(b);
        public static bool operator !=(InputFeatureUsage<T> a, InputFeatureUsage<T> b) => !a.Equals(b);
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> isTracked = new InputFeatureUsage<bool>("IsTracked");
        public static readonly InputFeatureUsage<InputTrackingState> trackingState = new InputFeatureUsage<InputTrackingState>("TrackingState");
        public static readonly InputFeatureUsage<bool> primaryButton = new InputFeatureUsage<bool>("PrimaryButton");
        public static readonly InputFeatureUsage<bool> secondaryButton = new InputFeatureUsage<bool>("SecondaryButton");
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool>("GripButton");
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<bool> menuButton = new InputFeatureUsage<bool>("MenuButton");
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
        public static readonly InputFeatureUsage<Vector2> primary2DAxis = new InputFeatureUsage<Vector2>("Primary2DAxis");
        public static readonly InputFeatureUsage<Vector3> devicePosition = new InputFeatureUsage<Vector3>("DevicePosition");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
    }

    /// <summary>
    /// A handle to a device. The default value, and a handle to a device the host has unregistered,
    /// is invalid: it has no characteristics and every TryGetFeatureValue returns false.
    /// </summary>
    public struct InputDevice : IEquatable<InputDevice>
    {
        private readonly SimulatedDevice m_device;

        internal InputDevice(SimulatedDevice device) { m_device = device; }

        public bool isValid => m_device != null && m_device.connected;
        public string name => isValid ? m_device.name : null;
        public InputDeviceCharacteristics characteristics => isValid ? m_device.characteristics : InputDeviceCharacteristics.None;

        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value) => TryGet(usage.name, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<uint> usage, out uint value) => TryGet(usage.name, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value) => TryGet(usage.name, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<Vector2> usage, out Vector2 value) => TryGet(usage.name, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<Vector3> usage, out Vector3 value) => TryGet(usage.name, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<Quaternion> usage, out Quaternion value) => TryGet(usage.name, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<InputTrackingState> usage, out InputTrackingState value) => TryGet(usage.name, out value);

        private bool TryGet<T>(string usage, out T value)
        {
            value = default;
            return isValid && m_device.TryGet(usage, out value);
        }

        public bool Equals(InputDevice other) => ReferenceEquals(m_device, other.m_device);
        public override bool Equals(object obj) => obj is InputDevice other && Equals(other);
        public override int GetHashCode() => m_device?.GetHashCode() ?? 0;
        public static bool operator ==(InputDevice a, InputDevice b) => a.Equals(b);
        public static bool operator !=(InputDevice a, InputDevice b) => !a.Equals(b);
        public override string ToString() => isValid ? $"{name} ({characteristics})" : "<invalid device>";
    }

    /// <summary>
    /// Host-facing: a device the host registers with InputDevices.Register and feeds with Set; the app
    /// reads the fed values through InputDevice.TryGetFeatureValue. A usage never set is not reported.
    /// </summary>
    public sealed class SimulatedDevice
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        /// <param name="node">The node the device sits at; when omitted it follows from the characteristics
        /// (HeadMounted: Head and the eyes, Left/Right with HeldInHand, Controller or HandTracking: that hand).</param>
        public SimulatedDevice(string name, InputDeviceCharacteristics characteristics, XRNode? node = null)
        {
            this.name = name;
            this.characteristics = characteristics;
            this.node = node;
        }

        public string name { get; }
        public InputDeviceCharacteristics characteristics { get; }
        public XRNode? node { get; }
        public bool connected { get; internal set; }

        /// <summary>The app-side handle to this device.</summary>
        public InputDevice device => new InputDevice(this);

        public SimulatedDevice Set<T>(InputFeatureUsage<T> usage, T value)
        {
            lock (m_values) m_values[usage.name] = value;
            return this;
        }

        public SimulatedDevice Remove<T>(InputFeatureUsage<T> usage)
        {
            lock (m_values) m_values.Remove(usage.name);
            return this;
        }

        internal bool TryGet<T>(string usage, out T value)
        {
            lock (m_values)
            {
                // A value stored under a different type from the one asked for reads as not
                // reported, the same as a usage never set.
                if (m_values.TryGetValue(usage, out var boxed) && boxed is T typed)
                {
                    value = typed;
                    return true;
                }
            }
            value = default;
            return false;
        }

        internal bool IsAt(XRNode at)
        {
            // An explicit node always wins over the characteristics.
            if (node.HasValue) return node.Value == at;
            var c = characteristics;
            bool inHand = (c & (InputDeviceCharacteristics.HeldInHand | InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.HandTracking)) != 0;
            switch (at)
            {
                case XRNode.Head:
                case XRNode.CenterEye:
                case XRNode.LeftEye:
                case XRNode.RightEye:
                    return (c & InputDeviceCharacteristics.HeadMounted) != 0;
                case XRNode.LeftHand: return inHand && (c & InputDeviceCharacteristics.Left) != 0;
                case XRNode.RightHand: return inHand && (c & InputDeviceCharacteristics.Right) != 0;
                case XRNode.TrackingReference: return (c & InputDeviceCharacteristics.TrackingReference) != 0;
                default: return false;
            }
        }
    }

    public static class InputDevices
    {
        private static readonly List<SimulatedDevice> s_devices = new List<SimulatedDevice>();

        public static event Action<InputDevice> deviceConnected;
        public static event Action<InputDevice> deviceDisconnected;

        /// <summary>Host-facing: connects the device; it is found by the lookups until unregistered.</summary>
        public static InputDevice Register(SimulatedDevice device)
        {
            lock (s_devices)
            {
                // Registering the same device again returns its handle without raising
                // deviceConnected a second time.
                if (s_devices.Contains(device)) return device.device;
                s_devices.Add(device);
                device.connected = true;
            }
            deviceConnected?.Invoke(device.device);
            return device.device;
        }

        /// <summary>Host-facing: disconnects the device; handles to it become invalid.</summary>
        public static void Unregister(SimulatedDevice device)
        {
            lock (s_devices)
            {
                // Unregistering a device that is not registered raises no deviceDisconnected.
                if (!s_devices.Remove(device)) return;
                device.connected = false;
            }
            deviceDisconnected?.Invoke(new InputDevice(device));
        }

        /// <summary>The first registered device at the node, or an invalid device.</summary>
        public static InputDevice GetDeviceAtXRNode(XRNode node)
        {
            lock (s_devices) return new InputDevice(s_devices.FirstOrDefault(d => d.IsAt(node)));
        }

        public static void GetDevices(List<InputDevice> inputDevices) => Fill(inputDevices, d => true);

        private static void Fill(List<InputDevice> list, Func<SimulatedDevice, bool> match)
        {
            if (list == null) throw new ArgumentNullException(nameof(list));
            list.Clear();
            lock (s_devices) list.AddRange(s_devices.Where(match).Select(d => d.device));
        }
    }
}
