/*
 * Keeps reusable instances of one skill prefab under a name the manager looks up. Each spawn call
 * reuses the first inactive instance in list order, or instantiates a new one and adds it to the
 * list. Every reused or new instance is marked skillCasted.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillPool
{
    public string name;
    public SummonerSkillBehaviour poolPrefab;

    private List<SummonerSkillBehaviour> pooledObjects = new List<SummonerSkillBehaviour>();

    /// <summary>
    /// Each call adds one despawned instance, so calling it n times pre-builds n instances.
    /// </summary>
    public void Initialize()
    {
        SummonerSkillBehaviour temp = Object.Instantiate(poolPrefab);
        temp.Despawn();
        pooledObjects.Add(temp);
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // An instance counts as free whenever its object is inactive in the hierarchy.
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                pooledObjects[i].Spawn(_position, _rotation);
                // Set after Spawn returns, so its value does not depend on what Spawn does.
                pooledObjects[i].skillCasted = true;
                return;
            }
        }

        SummonerSkillBehaviour newObject = Object.Instantiate(poolPrefab);
        newObject.Spawn(_position, _rotation);
        newObject.skillCasted = true;
        // Added to the list so later calls can reuse it once it is inactive.
        pooledObjects.Add(newObject);
    }

    public void Spawn(Vector3 _position, Quaternion _rotation, float _lifeTime)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                // The lifetime overloads pass _lifeTime through to the reused instance's Spawn.
                pooledObjects[i].Spawn(_position, _rotation, _lifeTime);
                pooledObjects[i].skillCasted = true;
                return;
            }
        }

        // A new instance here is placed at the given position and rotation; only the
        // self-destroy timer is started.
        SummonerSkillBehaviour newObject = Object.Instantiate(poolPrefab, _position, _rotation);
        newObject.skillCasted = true;
        newObject.StartSelfDestroy(_lifeTime);
        pooledObjects.Add(newObject);
    }

    public SummonerSkillBehaviour SpawnAndReturn(Vector3 _position, Quaternion _rotation)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                pooledObjects[i].Spawn(_position, _rotation);
                pooledObjects[i].skillCasted = true;
                return pooledObjects[i];
            }
        }

        SummonerSkillBehaviour newObject = Object.Instantiate(poolPrefab, _position, _rotation);
        // The suffix is the list size before the new instance is added. For example, with three
        // instances listed, the new one gets the suffix (3).
        newObject.name += " (" + pooledObjects.Count + ")";
        newObject.skillCasted = true;
        pooledObjects.Add(newObject);
        return newObject;
    }

    public SummonerSkillBehaviour SpawnAndReturn(Vector3 _position, Quaternion _rotation, float _lifeTime)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                pooledObjects[i].Spawn(_position, _rotation, _lifeTime);
                pooledObjects[i].skillCasted = true;
                return pooledObjects[i];
            }
        }

        SummonerSkillBehaviour newObject = Object.Instantiate(poolPrefab, _position, _rotation);
        newObject.StartSelfDestroy(_lifeTime);
        newObject.skillCasted = true;
        pooledObjects.Add(newObject);
        return newObject;
    }
}
