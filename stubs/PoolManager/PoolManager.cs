// Stand-in for PathologicalGames PoolManager, written from the game's calls: the pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>
    /// The pools by name. A scene would hold them; here a pool is made the first time its name is
    /// asked for, and kept across scene loads.
    /// </summary>
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> myPools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!myPools.TryGetValue(poolName, out pool) || pool == null)
                {
                    GameObject group = new GameObject(poolName);
                    Object.DontDestroyOnLoad(group);
                    pool = group.AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    myPools[poolName] = pool;
                }
                return pool;
            }
        }
    }
}
