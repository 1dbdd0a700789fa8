// Stand-in for PathologicalGames SpawnPool, written from the game's calls: spawns by
// instantiating its prefabs and despawns by deactivating the instance under the pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        /// <summary>The pool's prefabs by name.</summary>
        public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        private readonly List<PrefabPool> myPrefabPools = new List<PrefabPool>();

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPool.spawnPool = this;
            myPrefabPools.Add(prefabPool);
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            prefabPool.Preload();
        }

        public Transform Spawn(Transform prefab)
        {
            PrefabPool prefabPool = myPrefabPools.Find(p => p.prefab == prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            return prefabPool.Spawn();
        }

        public Transform Spawn(string prefabName)
        {
            Transform prefab;
            if (!prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + " has no prefab named " + prefabName);
                return null;
            }
            return Spawn(prefab);
        }

        public void Despawn(Transform instance)
        {
            PrefabPool prefabPool = myPrefabPools.Find(p => p.Holds(instance));
            if (prefabPool == null)
            {
                Debug.LogError("SpawnPool " + poolName + " did not spawn " + instance.name);
                return;
            }
            prefabPool.Despawn(instance);
        }
    }
}
