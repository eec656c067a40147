// Stand-in for Photon's ExitGames.Client.Photon types (Exit Games): the property Hashtable and the custom type registry of PhotonPeer.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's table for room and player properties: a dictionary whose indexer answers null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        public Hashtable(int capacity) : base(capacity) { }

        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }

    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public class PhotonPeer
    {
        private static readonly Dictionary<byte, Type> s_customTypes = new Dictionary<byte, Type>();

        /// <summary>
        /// Registers a custom type for sending under a one-byte code; false when the type or the code is
        /// taken already. Everything stays in this process, so values are handed over as they are: the
        /// registry only refuses a second registration of the same type or code, as Photon does.
        /// </summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            lock (s_customTypes)
            {
                if (customType == null || serializeMethod == null || constructor == null) return false;
                if (s_customTypes.ContainsKey(code) || s_customTypes.ContainsValue(customType)) return false;
                s_customTypes[code] = customType;
                return true;
            }
        }
    }
}
