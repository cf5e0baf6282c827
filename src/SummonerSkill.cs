/*
 * Plain serializable data with no methods: a skill's kind and target, its unlock state, level and
 * cost, and buff, recover and passive stat fields, each as a base value beside its current
 * counterpart.
 */
using System;

/// <summary>
/// The older hero-skill data, cast by SkillCaster through pooled SummonerSkillBehaviour effects.
/// The base values (add..., buff..., recover...) say which stats a skill touches; the current...
/// values are the ones at its level.
/// </summary>
[Serializable]
public class SummonerSkill
{
    public enum SkillType { Attack, Damage, Buff, Recover, Passive }
    public enum TargetType { Minion, enemy, Boss, Projectile, projectileStatic, Aoe, wall }
    public enum AttackType { all }

    /// <summary>
    /// AttackType has the single value all, so attackType has only one possible setting.
    /// </summary>
    public SkillType skillType;
    public TargetType targetType;
    public AttackType attackType;
    public bool unlocked;
    public int level;
    public int currentUnlockCost;

    public float coolDown;
    public float skillRangeLimit;
    public int currentManaCost;
    public int currentBaseDamage;

    /// <summary>
    /// Each declaration pairs a base field with its current one: two separate public fields of the
    /// same type, so one can change without the other.
    /// </summary>
    public float buffDuration, currentBuffDuration;
    public float buffBossDamageReceive, currentBuffBossDamageReceive;
    public float buffSkillDamage, currentBuffSkillDamage;
    public float buffMinionDamage, currentBuffMinionDamage;
    public float buffMinionAttackSpeed, currentBuffMinionAttackSpeed;
    public float buffMinionMovementSpeed, currentBuffMinionMovementSpeed;
    public float buffMinionLifeTime, currentBuffMinionLifeTime;

    public int recoverHp, currentRecoverHP;
    public int recoverMP, currentRecoverMP;
    public float recoverMinionLifeTime, currentRecoverMinionLifeTime;
    public float recoverMinionHP, currentRecoverMinionHP;

    /// <summary>
    /// The first six add fields match SubCard's passive stats (HP, HP recover and regen, MP, MP
    /// recover and regen); the rest add minion stats and spawn distance.
    /// </summary>
    public int addHP, currentAddHP;
    public int addHPRecover, currentAddHPRecover;
    public float addHPRegen, currentAddHPRegen;
    public int addMP, currentAddMP;
    public int addMPRecover, currentAddMPRecover;
    public float addMPRegen, currentAddMPRegen;
    public float addMinionMovementSpeed, currentAddMinionMovementSpeed;
    public float addMinionAttackSpeed, currentAddMinionAttackSpeed;
    public float addMinionLifeTime, currentAddMinionLifeTime;
    public float addMinionDamage, currentAddMinionDamage;
    public float spawnMinionDistance, currentSpawnMinionDistance;
}
