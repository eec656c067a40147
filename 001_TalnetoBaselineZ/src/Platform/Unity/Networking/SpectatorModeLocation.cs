/*
 * Immutable value pairing a user id with an integer location, with value equality and a
 * hand-written binary form. Equality and the hash both combine the id string and the location.
 * serialize writes a null flag, the id and the location in a fixed order, and deserialize reads
 * them back in that same order.
 */
using System;
using System.IO;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    [Serializable]
    public struct SpectatorModeLocation : IEquatable<SpectatorModeLocation>
    {
        readonly string userID;
        public string UserID => userID;
        
        readonly int location;
        public int Location => location;
        public SpectatorModeLocation(string userId, int location)
        {
            this.userID = userId;
            this.location = location;
        }
        
        public override bool Equals(object obj)
        {
            if (obj is SpectatorModeLocation)
            {
                var userData = (SpectatorModeLocation) obj;
                return this.Equals(userData);
            }
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts at 17 and folds each field in by multiplying by 23. unchecked lets the
                // multiply wrap around instead of throwing. A null id contributes 0.
                int hash = 17;
                hash = hash * 23 + (userID?.GetHashCode() ?? 0);
                hash = hash * 23 + location.GetHashCode();
                return hash;
            }
        }

        public override string ToString()
        {
            return $"User Location: {userID}-{location}";
        }
        
        public bool Equals(SpectatorModeLocation other)
        {
            return string.Equals(userID, other.userID) && location.Equals(other.location);
        }
        
        public static byte[] serialize(object spectatorModeLocation)
        {
            // Any input that is not this struct gives an empty array, and deserialize maps an
            // empty array to null.
            if (!(spectatorModeLocation is SpectatorModeLocation spectatorLocation))
            {
                return new byte[0];
            }

            using(MemoryStream ms = new MemoryStream())
            using(BinaryWriter writer = new BinaryWriter(ms))
            {
                // The flag comes first because BinaryWriter cannot write a null string. A null id
                // is stored as false plus an empty string and is restored to null on read.
                writer.Write(spectatorLocation.userID != null);
                writer.Write(spectatorLocation.userID ?? string.Empty);
                writer.Write(spectatorLocation.location);
                writer.Flush();
                return ms.ToArray();
            }
        }
        
        public static object deserialize(byte[] spectatorModeLocation_data)
        {
            if (spectatorModeLocation_data == null || spectatorModeLocation_data.Length == 0)
            {
                return null;
            }

            using(var ms = new MemoryStream(spectatorModeLocation_data))
            using(var reader = new BinaryReader(ms))
            {
                var hasUserId = reader.ReadBoolean();
                // The fields must be read in the order they were written: flag, length-prefixed
                // string, then Int32.
                var userId = reader.ReadString();
                var location = reader.ReadInt32();
                return new SpectatorModeLocation(hasUserId ? userId : null, location);
            }
        }
        
    }
}
