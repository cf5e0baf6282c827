/*
 * Finds the projectile pool for a prefab and builds each pool only on its first lookup. With
 * dontDestroyOnLoad set, the first manager survives scene loads. Any later copy clears the kept
 * manager's record of built pools and is then destroyed in its own Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectilePoolManager : MonoBehaviour
{
    [SerializeField] private bool dontDestroyOnLoad;
    [SerializeField] private List<ProjectilePool> poolList;

    public static ProjectilePoolManager singleton;

    private readonly HashSet<ProjectilePool> initializedPools = new HashSet<ProjectilePool>();

    private void Awake()
    {
        if (dontDestroyOnLoad)
        {
            if (singleton != null)
            {
                // The new scene has removed the kept manager's pooled instances, so each pool
                // builds again on its next lookup.
                singleton.initializedPools.Clear();
                Destroy(gameObject);
                return;
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        // Without dontDestroyOnLoad, the manager whose Awake ran last becomes the singleton.
        singleton = this;
    }

    public ProjectilePool GetPool(ProjectileBehaviour _prefab)
    {
        foreach (var pool in poolList)
        {
            if (pool.CompareName(_prefab.name))
            {
                // The first lookup builds the pool; later lookups reuse its instances.
                if (initializedPools.Add(pool))
                    pool.InitializePool();
                return pool;
            }
        }
        Debug.LogError("[Pool Manager] Pool \"" + _prefab.name + "\" dose not exist, returning null...", this);
        return null;
    }

    public ProjectilePool AddPool(ProjectileBehaviour _prefab)
    {
        ProjectilePool newPool = new ProjectilePool(_prefab);
        poolList.Add(newPool);
        // The constructor has already built the new pool, so it is marked as built here to avoid a
        // second build.
        initializedPools.Add(newPool);
        return newPool;
    }
}
