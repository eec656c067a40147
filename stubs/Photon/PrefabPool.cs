// Stand-in for Photon PUN 2 (Exit Games): the prefab pool that PhotonNetwork.Instantiate gets its objects from.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>Makes and removes the objects of network instantiation; Instantiate must return the object inactive.</summary>
    public interface IPunPrefabPool
    {
        GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

        void Destroy(GameObject gameObject);
    }

    /// <summary>
    /// The pool PhotonNetwork uses unless the host sets another: it copies prefabs that were registered
    /// by name (there are no Resources folders here) and destroys the copies.
    /// </summary>
    public class DefaultPool : IPunPrefabPool
    {
        public readonly Dictionary<string, GameObject> ResourceCache = new Dictionary<string, GameObject>();

        public void Register(string prefabId, GameObject prefab) => ResourceCache[prefabId] = prefab;

        /// <summary>An inactive copy of the registered prefab at the pose; null, with an error, for an unknown name.</summary>
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            if (prefabId == null || !ResourceCache.TryGetValue(prefabId, out var prefab) || prefab == null)
            {
                Debug.LogError($"DefaultPool failed to load \"{prefabId}\": no prefab is registered under that name.");
                return null;
            }
            // Copied under an inactive holder, so that no script of the copy wakes before PUN sets it up.
            var holder = new GameObject("[DefaultPool holder]");
            holder.SetActive(false);
            try
            {
                var copy = Object.Instantiate(prefab, position, rotation, holder.transform);
                copy.SetActive(false);
                copy.transform.SetParent(null, true);
                return copy;
            }
            finally
            {
                Object.DestroyImmediate(holder);
            }
        }

        public void Destroy(GameObject gameObject) => Object.Destroy(gameObject);
    }
}
