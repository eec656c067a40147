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

    public class PhotonPeer
    {
        private static readonly Dictionary<byte, Type> s_customTypes = new Dictionary<byte, Type>();
    }
}
