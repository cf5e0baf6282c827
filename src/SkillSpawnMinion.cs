/*
 * Casts a minion-summoning skill: SpawnMinion places a pooled minion near the given transform,
 * either as a player minion aimed at the current boss or as a boss minion turned to face the other
 * way. Mana cost follows the same level formula as the projectile skills, and cooldown stays at
 * its base value.
 */
using UnityEngine;

public class SkillSpawnMinion : MonoBehaviour
{
    public bool instantiatedInBattle { get; set; }

    public int manaCost;
    public int manaCostIncrement;
    public float manaCostMultiplier;
    public int currentManaCost;

    public float cooldown;
    public float currentCooldown;

    public GameObject[] minionPrefab;

    [Header("Camera Shake")]
    public float castShakeAmount;
    public float castShakeDuration;

    SkillNEW skillProperties;
    MinionPool minionPool;

    public bool isBossSkill { get; set; }

    void Awake()
    {
        skillProperties = GetComponent<SkillNEW>();

        // When set, the current mana cost and cooldown are kept instead of being reset to their
        // base values.
        if(instantiatedInBattle) return;
        currentManaCost = manaCost;
        currentCooldown = cooldown;
    }

    public void CastShakeCamera()
    {
        PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
    }

    public void ResetLevel()
    {
        currentManaCost = manaCost;
        currentCooldown = cooldown;
    }

    public void LevelUp()
    {
        currentManaCost = currentManaCost + manaCostIncrement + (int)((skillProperties.level + manaCostIncrement) * manaCostMultiplier);
    }

    public void SpawnMinion(Transform _playerTransform)
    {
        if(!isBossSkill)
        {
            // The pool is made on the first call from the prefab for level − 1 and then kept. So
            // level must be at least 1 and within the array, and later level changes keep the
            // first prefab.
            if(minionPool == null) minionPool = MinionPoolManager.singleton.AddPool(minionPrefab[skillProperties.level - 1].GetComponent<MinionBehaviour>());
            Vector3 _pos = _playerTransform.position;
            // Spawn point: up to 5 units to either side in x and 2 units ahead in z of the given
            // transform.
            Vector3 _targetPos = new Vector3(_pos.x + (UnityEngine.Random.Range(-5f, 5f)), _pos.y, _pos.z + 2);
            minionPool.SpawnAndReturnMinion(_targetPos, Quaternion.identity, MinionSpawner.singleton.GetNewBossPos()).SetTarget(MinionSpawner.singleton.GetNewBoss());
        }
        else
        {
            if(minionPool == null) minionPool = MinionPoolManager.singleton.AddPool(minionPrefab[skillProperties.level - 1].GetComponent<MinionBehaviour>());
            Vector3 _pos = _playerTransform.position;
            Vector3 _targetPos = new Vector3(_pos.x + (UnityEngine.Random.Range(-5f, 5f)), _pos.y, _pos.z + 2);
            // Boss minions are turned 180 degrees about y and get no target here.
            minionPool.SpawnMinion(_targetPos, Quaternion.Euler(0, 180, 0));
        }
    }

    public int GetNextManacostIncre()
    {
        return manaCostIncrement + (int)((skillProperties.level + 1 + manaCostIncrement) * manaCostMultiplier);
    }
}
