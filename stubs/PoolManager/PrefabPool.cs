// Stand-in for PathologicalGames PrefabPool, written from the game's calls: the instances of one
// prefab in a SpawnPool, with its preload and cull settings.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        /// <summary>Instances made, inactive, when the pool is added to its SpawnPool.</summary>
        public int preloadAmount = 1;
        /// <summary>When set, despawned instances above cullAbove are destroyed.</summary>
        public bool cullDespawned;
        public int cullAbove = 50;

        internal SpawnPool spawnPool;

        private readonly List<Transform> mySpawned = new List<Transform>();
        private readonly List<Transform> myDespawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal void Preload()
        {
            for (int i = 0; i < preloadAmount; i++)
            {
                Transform instance = Make();
                instance.gameObject.SetActive(false);
                myDespawned.Add(instance);
            }
        }

        internal bool Holds(Transform instance)
        {
            return mySpawned.Contains(instance) || myDespawned.Contains(instance);
        }

        internal Transform Spawn()
        {
            // Instances destroyed with a scene they were moved into are forgotten.
            myDespawned.RemoveAll(t => t == null);
            mySpawned.RemoveAll(t => t == null);

            Transform instance;
            if (myDespawned.Count > 0)
            {
                instance = myDespawned[0];
                myDespawned.RemoveAt(0);
            }
            else
            {
                instance = Make();
            }
            instance.gameObject.SetActive(true);
            mySpawned.Add(instance);
            // The instance's scripts are told, as a pool does, so that they can ready themselves.
            instance.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        internal void Despawn(Transform instance)
        {
            mySpawned.Remove(instance);
            instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.parent = spawnPool.transform;
            if (cullDespawned && myDespawned.Count >= cullAbove)
            {
                Object.Destroy(instance.gameObject);
                return;
            }
            myDespawned.Add(instance);
        }

        private Transform Make()
        {
            GameObject instance = (GameObject)Object.Instantiate(prefab.gameObject);
            instance.name = prefab.name;
            instance.transform.parent = spawnPool.transform;
            return instance.transform;
        }
    }
}
