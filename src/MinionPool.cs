/*
 * Keeps instances of one minion prefab and reuses an inactive one before making a new instance.
 * Every spawn method scans the list in order and hands the first inactive minion to its matching
 * Spawn overload. If none is inactive, it instantiates, initializes, spawns and appends a fresh
 * minion, so the list only grows. A pool built through the constructor starts empty and fills as
 * minions are spawned.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MinionPool
{
    public string name;
    public MinionBehaviour prefab;
    public int startingPoolSize;

    /// <summary>
    /// Created by Initialize; spawning before Initialize has run would hit a null list.
    /// </summary>
    private List<MinionBehaviour> pool;

    public MinionPool(MinionBehaviour _prefab)
    {
        prefab = _prefab;
        // With a size of zero the loop in Initialize makes no instances, so the first spawn
        // creates the first minion.
        startingPoolSize = 0;
        Initialize();
    }

    public void Initialize()
    {
        // Calling Initialize again replaces the list, so minions made earlier are no longer
        // tracked or reused here.
        pool = new List<MinionBehaviour>();
        for (int i = 0; i < startingPoolSize; i++)
        {
            MinionBehaviour newObject = GameObject.Instantiate(prefab);
            newObject.Initialize();
            // Prewarmed copies start inactive so the spawn methods treat them as free.
            newObject.gameObject.SetActive(false);
            pool.Add(newObject);
        }
    }

    public void SpawnMinion(Vector3 _position, Quaternion _rotation)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            // A minion counts as free only while its object is inactive in the hierarchy, so
            // deactivating it is what returns it to the pool.
            if (!pool[i].gameObject.activeInHierarchy)
            {
                pool[i].Spawn(_position, _rotation);
                return;
            }
        }

        MinionBehaviour newObject = GameObject.Instantiate(prefab);
        newObject.Initialize();
        newObject.Spawn(_position, _rotation);
        pool.Add(newObject);
    }

    public void SpawnMinion(Vector3 _position, Quaternion _rotation, float _hpMultiplier, float _attackMultiplier)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].gameObject.activeInHierarchy)
            {
                pool[i].Spawn(_position, _rotation, _hpMultiplier, _attackMultiplier);
                return;
            }
        }

        MinionBehaviour newObject = GameObject.Instantiate(prefab);
        newObject.Initialize();
        newObject.Spawn(_position, _rotation, _hpMultiplier, _attackMultiplier);
        pool.Add(newObject);
    }

    public void SpawnMinion(Vector3 _position, Quaternion _rotation, Vector3 _targetPosition)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].gameObject.activeInHierarchy)
            {
                pool[i].Spawn(_position, _rotation, _targetPosition);
                return;
            }
        }

        MinionBehaviour newObject = GameObject.Instantiate(prefab);
        // The position is set before Initialize, so Initialize already sees the spawn point rather
        // than the prefab's.
        newObject.transform.position = _position;
        newObject.Initialize();
        newObject.Spawn(_position, _rotation, _targetPosition);
        pool.Add(newObject);
    }

    public MinionBehaviour SpawnAndReturnMinion(Vector3 _position, Quaternion _rotation)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].gameObject.activeInHierarchy)
            {
                pool[i].Spawn(_position, _rotation);
                return pool[i];
            }
        }

        MinionBehaviour newObject = GameObject.Instantiate(prefab);
        newObject.Initialize();
        newObject.Spawn(_position, _rotation);
        pool.Add(newObject);
        return newObject;
    }

    public MinionBehaviour SpawnAndReturnMinion(Vector3 _position, Quaternion _rotation, Vector3 _targetPosition)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].gameObject.activeInHierarchy)
            {
                pool[i].Spawn(_position, _rotation, _targetPosition);
                return pool[i];
            }
        }

        // Instantiating at the spawn pose has the same effect as setting the position first.
        MinionBehaviour newObject = GameObject.Instantiate(prefab, _position, _rotation);
        newObject.Initialize();
        newObject.Spawn(_position, _rotation, _targetPosition);
        pool.Add(newObject);
        return newObject;
    }
}
