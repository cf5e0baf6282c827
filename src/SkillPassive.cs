/*
 * Holds the stat bonuses of one passive skill as groups of base, increment, multiplier and current
 * value. Awake copies each base into its current value, LevelUp grows the current value of every
 * stat whose base is above zero, and the GetNext methods preview the next growth. SkillNEW calls
 * LevelUp right after raising its level. SkillCasterNEW sums the current values of passives whose
 * level is above zero.
 */
using UnityEngine;

public class SkillPassive : MonoBehaviour
{
    /// <summary>
    /// Int stats truncate the multiplied part before adding: current max health 50, increment 10
    /// and multiplier 0.25 at new level 2 give 50 + 10 + (int)(12 * 0.25) = 63.
    /// </summary>
    public int maxHealth;
    public int maxHealthIncrement;
    public float maxHealthMultiplier;
    public int currentMaxHealth { get; private set; }

    public int healthRecovery;
    public int healthRecIncrement;
    public float healthRecMultiplier;
    public int currentHealthRecovery { get; private set; }

    /// <summary>
    /// Float stats keep the fraction of the multiplied part.
    /// </summary>
    public float healthRegeneration;
    public float healthRegenIncrement;
    public float healthRegenMultiplier;
    public float currentHealthRegeneration { get; private set; }

    public int maxMana;
    public int maxManaIncrement;
    public float maxManaMultiplier;
    public int currentMaxMana { get; private set; }

    public int manaRecovery;
    public int manaRecIncrement;
    public float manaRecMultiplier;
    public int currentManaRecovery { get; private set; }

    public float manaRegeneration;
    public float manaRegenIncrement;
    public float manaRegenMultiplier;
    public float currentManaRegeneration { get; private set; }

    public float minionLifeTime;
    public float minionLifeIncrement;
    public float minionLifeMultiplier;
    public float currentMinionLifeTime { get; private set; }

    public float minionMoveSpeed;
    public float minionMsIncrement;
    public float minionMsMultiplier;
    public float currentMinionMoveSpeed { get; private set; }

    /// <summary>
    /// Attack speed grows by the same rule as every other stat, so positive increments and
    /// multipliers raise the value each level.
    /// </summary>
    public float minionAttackSpeed; //reduce means faster
    public float minionAsIncrement; //increment means slower
    public float minionAsMultiplier;
    public float currentMinionAttackSpeed { get; private set; }

    public float minionDamage;
    public float minionDmgIncrement;
    public float minionDmgMultiplier;
    public float currentMinionDamage { get; private set; }

    public int minionCostReduction;
    public int minionCostReductIncrement;
    public float minionCostReductMultiplier;
    public int currentMinionCostReduction { get; private set; }

    /// <summary>
    /// SkillCasterNEW adds this current value to the x and y scale of the SummonArea object.
    /// </summary>
    public float minionSpawnDistance;
    public float minionSpawnDistIncrement;
    public float minionSpawnDistMultiplier;
    public float currentMinionSpawnDistance { get; private set; }

    /// <summary>
    /// This current value and the two below are public fields rather than private-set properties,
    /// so other code can overwrite them.
    /// </summary>
    public float minionReturnAtk;
    public float minionReturnAtkIncrement;
    public float minionReturnAtkMultiplier;
    public float currentMinionReturnAtk;

    /// <summary>
    /// SkillCasterNEW sums this and passes it to PlayerStat.SetExtraSkillDmg.
    /// </summary>
    public float skillDamageBoost;
    public float skillDamageBoostIncrement;
    public float skillDamageBoostMultiplier;
    public float currentSkillDamageBoost;

    public float minionDeadHeal;
    public float minionDeadHealIncrement;
    public float minionDeadHealMultiplier;
    public float currentMinionDeadHeal;

    private SkillNEW skillProperties;

    /// <summary>
    /// Current values start from the bases only here; nothing in SkillPassive sets them back after
    /// LevelUp has grown them.
    /// </summary>
    private void Awake()
    {
        skillProperties = GetComponent<SkillNEW>();   

        currentMaxHealth = maxHealth;
        currentMaxMana = maxMana;

        currentHealthRecovery = healthRecovery;
        currentHealthRegeneration = healthRegeneration;

        currentManaRecovery = manaRecovery;
        currentManaRegeneration = manaRegeneration;

        currentMinionLifeTime = minionLifeTime;
        currentMinionMoveSpeed = minionMoveSpeed;
        currentMinionAttackSpeed = minionAttackSpeed;
        currentMinionCostReduction = minionCostReduction;
        currentMinionDamage = minionDamage;
        currentMinionSpawnDistance = minionSpawnDistance;

        currentMinionReturnAtk = minionReturnAtk;

        currentSkillDamageBoost = skillDamageBoost;
        currentMinionDeadHeal = minionDeadHeal;

    }

    /// <summary>
    /// SkillCasterNEW treats a level above zero as the passive being learned.
    /// </summary>
    public int GetLevel()
    {
        return skillProperties.level;
    }

    /// <summary>
    /// Expects skillProperties.level to hold the new level already. A stat grows only when its base
    /// is above zero, so a base of 0 keeps the current value at 0 at every level, and
    /// SkillCasterNEW never sums such a stat.
    /// </summary>
    public void LevelUp()
    {
        if (maxHealth > 0)
        {
            currentMaxHealth = currentMaxHealth + maxHealthIncrement + (int)((skillProperties.level + maxHealthIncrement) * maxHealthMultiplier);
        }

        if (healthRecovery > 0)
        {
            currentHealthRecovery = currentHealthRecovery + healthRecIncrement + (int)((skillProperties.level + healthRecIncrement) * healthRecMultiplier);
        }
        if (healthRegeneration > 0)
        {
            currentHealthRegeneration = currentHealthRegeneration + healthRegenIncrement + ((skillProperties.level + healthRegenIncrement) * healthRegenMultiplier);
        }
        if (maxMana > 0)
        {
            currentMaxMana = currentMaxMana + maxManaIncrement + (int)((skillProperties.level + maxManaIncrement) * maxManaMultiplier);
        }
        if (manaRecovery > 0)
        {
            currentManaRecovery = currentManaRecovery + manaRecIncrement + (int)((skillProperties.level + manaRecIncrement) * manaRecMultiplier);
        }
        if (manaRegeneration > 0)
        {
            currentManaRegeneration = currentManaRegeneration + manaRegenIncrement + ((skillProperties.level + manaRegenIncrement) * manaRegenMultiplier);
        }
        if (minionLifeTime > 0)
        {
            currentMinionLifeTime = currentMinionLifeTime + minionLifeIncrement + ((skillProperties.level + minionLifeIncrement) * minionLifeMultiplier);
        }
        if (minionMoveSpeed > 0)
        {
            currentMinionMoveSpeed = currentMinionMoveSpeed + minionMsIncrement + ((skillProperties.level + minionMsIncrement) * minionMsMultiplier);
        }
        if (minionAttackSpeed > 0)
        {
            currentMinionAttackSpeed = currentMinionAttackSpeed + minionAsIncrement + ((skillProperties.level + minionAsIncrement) * minionAsMultiplier);
        }
        if (minionDamage > 0)
        {
            // Float example: current minion damage 5, increment 1 and multiplier 0.2 at new level
            // 3 give 5 + 1 + (3 + 1) * 0.2 = 6.8.
            currentMinionDamage = currentMinionDamage + minionDmgIncrement + ((skillProperties.level + minionDmgIncrement) * minionDmgMultiplier);
        }
        if (minionCostReduction > 0)
        {
            // Cost reduction is an int, so its multiplied part is truncated like max health.
            currentMinionCostReduction = currentMinionCostReduction + minionCostReductIncrement + (int)((skillProperties.level + minionCostReductIncrement) * minionCostReductMultiplier);
        }
        if (minionSpawnDistance > 0)
        {
            currentMinionSpawnDistance = currentMinionSpawnDistance + minionSpawnDistIncrement + ((skillProperties.level + minionSpawnDistIncrement) * minionSpawnDistMultiplier);
        }
        if (minionReturnAtk > 0)
        {
            currentMinionReturnAtk = currentMinionReturnAtk + minionReturnAtkIncrement + ((skillProperties.level + minionReturnAtkIncrement) * minionReturnAtkMultiplier);
        }
        if (skillDamageBoost > 0)
        {
            currentSkillDamageBoost = currentSkillDamageBoost + skillDamageBoostIncrement + ((skillProperties.level + skillDamageBoostIncrement) * skillDamageBoostMultiplier);
        }
        if (minionDeadHeal > 0)
        {
            currentMinionDeadHeal = currentMinionDeadHeal + minionDeadHealIncrement + ((skillProperties.level + minionDeadHealIncrement) * minionDeadHealMultiplier);
        }
    }

    /// <summary>
    /// The GetNext methods add 1 to the level because LevelUp runs after the level has risen. At
    /// level 1 this returns 10 + (int)((1 + 1 + 10) * 0.25) = 13, which is what the next LevelUp
    /// adds with the max health numbers above. They skip the base-above-zero check, so they return
    /// a value even for a stat that LevelUp leaves unchanged.
    /// </summary>
    public int GetNextMaxHealthIncrement()
    {
        return maxHealthIncrement + (int)((skillProperties.level + 1 + maxHealthIncrement) * maxHealthMultiplier);
    }
    public int GetNextHealthRecIncrement()
    {
        return healthRecIncrement + (int)((skillProperties.level + 1 + healthRecIncrement) * healthRecMultiplier);
    }
    public float GetNextHealthRegIncrement()
    {
        return healthRegenIncrement + ((skillProperties.level + 1 + healthRegenIncrement) * healthRegenMultiplier);
    }
    public int GetNextMaxManaIncrement()
    {
        return maxManaIncrement + (int)((skillProperties.level + 1 + maxManaIncrement) * maxManaMultiplier);
    }
    public int GetNextManaRecIncrement()
    {
        return manaRecIncrement + (int)((skillProperties.level + 1 + manaRecIncrement) * manaRecMultiplier);
    }
    public float GetNextManaRegIncrement()
    {
        return manaRegenIncrement + ((skillProperties.level + 1 + manaRegenIncrement) * manaRegenMultiplier);
    }
    public float GetNextMinionLifeIncrement()
    {
        return minionLifeIncrement + ((skillProperties.level + 1 + minionLifeIncrement) * minionLifeMultiplier);
    }
    public float GetNextMinionMsIncrement()
    {
        return minionMsIncrement + ((skillProperties.level + 1 + minionMsIncrement) * minionMsMultiplier);
    }
    public float GetNextMinionAsIncrement()
    {
        return minionAsIncrement + ((skillProperties.level + 1 + minionAsIncrement) * minionAsMultiplier);
    }
    public float GetNextMinionDmgIncrement()
    {
        return minionDmgIncrement + ((skillProperties.level + 1 + minionDmgIncrement) * minionDmgMultiplier);
    }
    public int GetNextMinionCostReducIncrement()
    {
        return minionCostReductIncrement + (int)((skillProperties.level + 1 + minionCostReductIncrement) * minionCostReductMultiplier);
    }
    public float GetNextMinionSpawnDistIncrement()
    {
        return minionSpawnDistIncrement + ((skillProperties.level + 1 + minionSpawnDistIncrement) * minionSpawnDistMultiplier);
    }
    public float GetNextMinionReturnAtkIncrement()
    {
        return minionReturnAtkIncrement + ((skillProperties.level + 1 + minionReturnAtkIncrement) * minionReturnAtkMultiplier);
    }
    public float GetNextSkillDamageBoostIncrement()
    {
        return skillDamageBoostIncrement + ((skillProperties.level + 1 + skillDamageBoostIncrement) * skillDamageBoostMultiplier);
    }
    /// <summary>
    /// The last preview follows the same rule for the death heal, which SkillCasterNEW truncates to
    /// an int when applying it.
    /// </summary>
    public float GetNextMinionDeadHealIncrement()
    {
        return minionDeadHealIncrement + ((skillProperties.level + 1 + minionDeadHealIncrement) * minionDeadHealMultiplier);
    }
}
