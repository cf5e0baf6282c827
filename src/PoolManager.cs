/*
 * Named object pools set up in the inspector. GetPool searches the list by name and builds the
 * matching pool's objects on first lookup. A Pool spawns by reusing the first inactive object it
 * holds, or else instantiates a new one and keeps it, so a pool grows under load and never
 * shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager singleton;

    [SerializeField]
    private List<Pool> poolList;

    void Awake()
    {
        // Each Awake overwrites the reference, so with several managers the last to wake wins.
        singleton = this;
    }

    public Pool GetPool(string _poolName)
    {
        foreach (Pool searchedPool in poolList)
        {
            if (searchedPool.name == _poolName)
            {
                // The first lookup builds the pool with startingPoolSize objects; later lookups
                // return the same pool.
                searchedPool.Initialize();

                return searchedPool;
            }
        }

        // Callers get null for an unknown name and must check for it.
        Debug.LogError("[UIPoolObject] Pool with name \"" + _poolName + "\" not found, returning null...");
        return null;
    }
}

[System.Serializable]
public class Pool
{
    /// <summary>
    /// The name/tag of this pool
    /// </summary>
    public string name;

    public PoolObject prefab;

    /// <summary>
    /// The starting size of the pool
    /// </summary>
    public int startingPoolSize;

    //The list of objects that are inside the pool
    List<PoolObject> pool;

    public void Initialize()
    {
        if (pool != null)
            return;

        pool = new List<PoolObject>();
        for (int i = 0; i < startingPoolSize; i++)
        {
            PoolObject poolObject = MonoBehaviour.Instantiate(prefab);
            // Each fresh instance gets Despawn at once, putting it in the same state as a returned
            // object before first use.
            poolObject.Despawn();
            pool.Add(poolObject);
        }
    }

    public void SpawnObject(Vector3 _position, Quaternion _rotation)
    {
        foreach (PoolObject poolObject in pool)
        {
            // An object counts as free when it is inactive in the hierarchy, including when only a
            // parent is inactive.
            if (!poolObject.gameObject.activeInHierarchy)
            {
                poolObject.Spawn(_position, _rotation);
                return;
            }
        }

        // The new instance is placed by Instantiate and is not passed through Spawn.
        PoolObject newPoolObject = MonoBehaviour.Instantiate(prefab, _position, _rotation);
        pool.Add(newPoolObject);
    }

    public PoolObject SpawnObjectAndReturn(Vector3 _position, Quaternion _rotation)
    {
        foreach (PoolObject poolObject in pool)
        {
            if (!poolObject.gameObject.activeInHierarchy)
            {
                poolObject.Spawn(_position, _rotation);
                return poolObject;
            }
        }

        PoolObject newPoolObject = MonoBehaviour.Instantiate(prefab, _position, _rotation);
        pool.Add(newPoolObject);

        return newPoolObject;
    }
}
