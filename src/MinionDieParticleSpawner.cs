/*
 * Holds a static handle to itself so other code can spawn minion-death particles from a pool
 * looked up by name in Start.
 */
using UnityEngine;

public class MinionDieParticleSpawner : MonoBehaviour
{
    [SerializeField]
    private string poolName;
    private Pool particlePool;
    public static MinionDieParticleSpawner singleton;

    private void Awake()
    {
        singleton = this;
    }

    private void Start()
    {
        particlePool = PoolManager.singleton.GetPool(poolName);
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        particlePool.SpawnObject(_position, _rotation);
    }
}
