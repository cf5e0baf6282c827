/*
 * Holds reusable instances of one projectile prefab. InitializePool fills a fresh list with
 * startingPoolSize inactive copies. Each spawn call reuses the first inactive listed instance, or
 * instantiates a new one from the prefab when every listed instance is busy. The manager finds a
 * pool by comparing its prefab's name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProjectilePool
{
    public ProjectileBehaviour prefab;
    /// <summary>
    /// Set in the inspector for pools listed in the manager; the constructor uses five.
    /// </summary>
    public int startingPoolSize;

    private List<ProjectileBehaviour> pool;
    private string poolName = string.Empty;

    /// <summary>
    /// Pools made at run time start with five instances, built right away.
    /// </summary>
    public ProjectilePool(ProjectileBehaviour _prefab)
    {
        prefab = _prefab;
        startingPoolSize = 5;
        InitializePool();
    }

    public void InitializePool()
    {
        // Calling again replaces the list; instances from the earlier list are neither destroyed
        // nor despawned here.
        pool = new List<ProjectileBehaviour>();

        for (int i = 0; i < startingPoolSize; i++)
        {
            ProjectileBehaviour pooledObject = Object.Instantiate(prefab);
            pooledObject.gameObject.SetActive(false);
            pool.Add(pooledObject);
        }
    }

    public bool CompareName(string _poolName)
    {
        // Matching is an exact, case-sensitive comparison against the prefab's current name.
        poolName = prefab.name;
        return string.Equals(poolName, _poolName);
    }

    public void SpawnObject(Vector3 _position, Quaternion _rotation)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.isActive)
            {
                // This overload leaves target, range and damage as they were and does not turn
                // movement on.
                pooledObject.Spawn(_position, _rotation);
                return;
            }
        }

        ProjectileBehaviour newObject = Object.Instantiate(prefab, _position, _rotation);
        newObject.Spawn();
    }

    public void SpawnObject(Vector3 _position, Quaternion _rotation, Vector3 _target, float _maxDistance, int _damage)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.isActive)
            {
                // The search is linear and in list order, so the earliest free instance is reused.
                pooledObject.Spawn(_position, _rotation, _target, _maxDistance, _damage);
                return;
            }
        }

        ProjectileBehaviour newObject = Object.Instantiate(prefab, new Vector3(-9f, -999f, -999f), _rotation);
        newObject.Spawn(_position, _rotation, _target, _maxDistance,_damage);
    }

    public ProjectileBehaviour SpawnAndReturnObject(Vector3 _position, Quaternion _rotation)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.isActive)
            {
                pooledObject.Spawn(_position, _rotation);
                return pooledObject;
            }
        }

        ProjectileBehaviour newObject = Object.Instantiate(prefab, _position, _rotation);
        newObject.Spawn();
        return newObject;
    }

    public ProjectileBehaviour SpawnAndReturnObject(Vector3 _position, Quaternion _rotation, Vector3 _target, float _maxDistance, int _damage)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.isActive)
            {
                pooledObject.Spawn(_position, _rotation, _target, _maxDistance, _damage);
                return pooledObject;
            }
        }

        ProjectileBehaviour newObject = Object.Instantiate(prefab, new Vector3(-999f, -999f, -999f), _rotation);
        newObject.Spawn(_position, _rotation, _target, _maxDistance, _damage);
        return newObject;
    }

    public void DespawnAllObjectInPool()
    {
        foreach (var pooledObject in pool)
        {
            // DeSpawn shows each one's hit effect, so clearing the pool also plays those effects.
            if (pooledObject.isActive)
            {
                pooledObject.DeSpawn();
            }
        }
    }
}
