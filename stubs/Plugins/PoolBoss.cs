// Stand-in for PoolBoss (Core GameKit pooling): despawning deactivates the object; nothing is pooled.
using UnityEngine;

public static class PoolBoss
{
    public static void Despawn(Transform spawnedTransform)
    {
        if (spawnedTransform == null) return;
        spawnedTransform.gameObject.SetActive(false);
    }

    // Nothing here spawns through PoolBoss, so there is nothing more to despawn.
    public static void DespawnAllPrefabs()
    {
    }
}
