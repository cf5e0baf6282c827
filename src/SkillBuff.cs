/*
 * Holds the tunable values of one timed skill effect and the code that applies and reverts it on a
 * minion, a boss, or the player's stats through PlayerStat.instance. Each stat has a base value,
 * an Increment, a Multiplier and a current value. Awake and ResetLevel copy the bases into the
 * current values, and LevelUp grows them using the level of the SkillNEW component on the same
 * GameObject. A caller assigns a target, then calls one of the Start methods, which schedule a
 * matching End method through Invoke; the End method reverts the change and deactivates the
 * GameObject. The GetNext methods preview how much the next LevelUp would add.
 */
using UnityEngine;

public class SkillBuff : MonoBehaviour
{
    //General

    public bool instantiatedInBattle { get; set; }
    /// <summary>
    /// Base mana cost; only currentManaCost changes as the skill levels, and LevelUp always grows
    /// it, unlike the optional stats below.
    /// </summary>
    public int manaCost;
    public float manaCostIncrement;
    public float manaCostMultiplier;

    /// <summary>
    /// Hidden from the inspector but still public, so other code can read the levelled cost.
    /// </summary>
    [HideInInspector]
    public int currentManaCost;
    public float cooldown;
    /// <summary>
    /// Set from cooldown only in Awake and ResetLevel; LevelUp never changes it.
    /// </summary>
    public float currentCooldown;

    public float duration;
    public float durationIncrement;
    /// <summary>
    /// Used as the Invoke delay by every Start method; LevelUp adds durationIncrement to it each
    /// level, with no multiplier term.
    /// </summary>
    public float currentDuration;
    public BuffTarget target;
    /// <summary>
    /// Flips the sign of every minion change: a buff adds in BuffMinionStart and subtracts in
    /// BuffMinionEnd, a debuff does the reverse.
    /// </summary>
    public bool isDebuff;

    //Atk return damage
    [Header("Non Specific")]
    public float atkReturnDmgPercent;
    public float atkReturnDmgPercentIncrement;
    public float atkReturnDmgPercentMultiplier;
    public float currentAtkReturnDmgPercent;

    //Skill return damage
    public float skillReturnDmgPercent;
    public float skillReturnDmgPercentIncrement;
    public float skillReturnDmgPercentMultiplier;
    public float currentSkillReturnDmgPercent;

    //Buff Summoner
    [Header("Buff Summoner")]
    //extra Damage by skils of Specific Summoner
    public float skillDamageAmplification;
    public float skillDmgAmpIncrement;
    public float skillDmgAmpMultiplier;
    public float currentSkillDamageAmplification;

    public int unitDeadHeal;
    public int unitDeadHealIncrement;
    public float unitDeadHealMultiplier;
    public int currentUnitDeadHeal;


    SubSummonerBehaviour assignedSummoner;

    //Buff Minion
    [Header("Buff/Debuff Minion")]
    //minion move speed
    public float minionMoveSpeed;
    public float minionMsIncrement;
    public float minionMsMultiplier;
    public float currentMinionMoveSpeed;

    //minion attack speed
    public float minionAttackSpeed;
    public float minionAsIncrement;
    public float minionAsMultiplier;
    public float currentMinionAttackSpeed;


    //minion Damage
    public float minionDamage;
    public float minionDmgIncrement;
    public float minionDmgMultiplier;
    public float currentMinionDamage;

    //minion LifeTime
    public float minionLifetime;
    public float minionLifeIncrement;
    public float minionLifeMultiplier;
    public float currentMinionLifetime;


    //Damage Reduce
    public float minionDmgReceive;
    public float minionDmgReceiveIncrement;
    public float minionDmgReceiveMultiplier;
    public float currentMinionDmgReceive;


    public float dealDamage;
    public float dealDamageIncrement;
    public float dealDamageMultiplier;
    public float currentDealDamage;

    /// <summary>
    /// Set by AssignMinionToBuff and cleared at the end of BuffMinionEnd, so it must be assigned
    /// again before each BuffMinionStart.
    /// </summary>
    MinionBehaviour assignedMinion;


    //Debuff enemy
    [Header("Debuff Enemy Summoner")]
    //Skill Casting Recieve duagme
    public float bossDamageAmplification;
    public float bossDmgAmpIncrement;
    public float bossDmgAmpMultiplier;
    public float currentBossDamageAmplification;
    BossBehaviour assignedBoss;

    //UI Stuff
    //Shake Camera
    [Header("Camera Shake")]
    public float castShakeAmount;
    public float castShakeDuration;

    /// <summary>
    /// Source of the level read by LevelUp and every GetNext method; fetched in Awake.
    /// </summary>
    SkillNEW skillProperties;

    /// <summary>
    /// Chooses the side the hero effects land on: in DebuffHeroStart false means assignedBoss,
    /// while in BuffHeroStart false means PlayerStat.
    /// </summary>
    public bool isBossSkill { get; set; }

  
    private void Awake()
    {
        // Fetched before the early return, so skillProperties is set even when the current values
        // are kept.
        skillProperties = GetComponent<SkillNEW>();

        // When instantiatedInBattle is already true as Awake runs, the current values already on
        // the object are left untouched.
        if (instantiatedInBattle)
        {
            return;
        }

        currentManaCost = manaCost;
        currentCooldown = cooldown;
        currentDuration = duration;


        currentBossDamageAmplification = bossDamageAmplification;
        currentSkillDamageAmplification = skillDamageAmplification;

        currentMinionAttackSpeed = minionAttackSpeed;
        currentMinionMoveSpeed = minionMoveSpeed;
        currentMinionDamage = minionDamage;
        currentMinionLifetime = minionLifetime;
        currentMinionDmgReceive = minionDmgReceive;

        currentAtkReturnDmgPercent = atkReturnDmgPercent;
        currentSkillReturnDmgPercent = skillReturnDmgPercent;
        currentUnitDeadHeal = unitDeadHeal;
        currentDealDamage = dealDamage;

    }

    private void OnDisable()
    {
        gameObject.SetActive(false);
        // Cancels a pending BuffMinionEnd scheduled by BuffMinionStart, so it cannot fire once the
        // object has been disabled.
        CancelInvoke("BuffMinionEnd");
    }

    public void CastShakeCamera()
    {
        PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
    }

    public void ResetLevel()
    {
        // Same copy as Awake, but without the instantiatedInBattle check, so it always drops all
        // levelling.
        currentManaCost = manaCost;
        currentCooldown = cooldown;
        currentDuration = duration;

        currentBossDamageAmplification = bossDamageAmplification;
        currentSkillDamageAmplification = skillDamageAmplification;

        currentMinionAttackSpeed = minionAttackSpeed;
        currentMinionMoveSpeed = minionMoveSpeed;
        currentMinionDamage = minionDamage;
        currentMinionLifetime = minionLifetime;
        currentMinionDmgReceive = minionDmgReceive;
        currentAtkReturnDmgPercent = atkReturnDmgPercent;
        currentSkillReturnDmgPercent = skillReturnDmgPercent;
        currentUnitDeadHeal = unitDeadHeal;
        currentDealDamage = dealDamage;
    }

    //called by summoner when level up
    public void LevelUp()
    {

        // The inner cast truncates the multiplier term before the sum. With current 10, increment
        // 2, level 3 and multiplier 0.5: (3 + 2) * 0.5 = 2.5 truncates to 2, and 10 + 2 + 2 gives
        // 14.
        currentManaCost = (int)(currentManaCost + manaCostIncrement + (int)((skillProperties.level + manaCostIncrement) * manaCostMultiplier));
        currentDuration = currentDuration + durationIncrement;

        // An optional stat grows only when its base is positive, so effects this buff does not use
        // stay at their base value.
        if (atkReturnDmgPercent > 0)
        {
            // With current 0.1, increment 0.05, level 2 and multiplier 0.01: 0.1 + 0.05 + 2.05 *
            // 0.01 = 0.1705.
            currentAtkReturnDmgPercent = currentAtkReturnDmgPercent + atkReturnDmgPercentIncrement +
                (skillProperties.level + atkReturnDmgPercentIncrement) * atkReturnDmgPercentMultiplier;
        }

        if(skillReturnDmgPercent > 0)
        {
            currentSkillReturnDmgPercent = currentSkillReturnDmgPercent + skillReturnDmgPercentIncrement +
                (skillProperties.level + skillReturnDmgPercentIncrement) * skillReturnDmgPercentMultiplier;
        }

        if (unitDeadHeal > 0)
        {
            // Integer stat: only the multiplier term is cast, truncating its fraction.
            currentUnitDeadHeal = currentUnitDeadHeal + unitDeadHealIncrement +
                (int)((skillProperties.level + unitDeadHealIncrement) * unitDeadHealMultiplier);
        }

        if (bossDamageAmplification > 0)
        {
            currentBossDamageAmplification = currentBossDamageAmplification + bossDmgAmpIncrement +
                (skillProperties.level + bossDmgAmpIncrement) * bossDmgAmpMultiplier;
        }

        if (skillDamageAmplification > 0)
        {
            currentSkillDamageAmplification = currentSkillDamageAmplification + skillDmgAmpIncrement +
                (skillProperties.level + skillDmgAmpIncrement) * skillDmgAmpMultiplier;
        }

        if (minionMoveSpeed > 0)
        {
            currentMinionMoveSpeed = currentMinionMoveSpeed + minionMsIncrement +
                (skillProperties.level + minionMsIncrement) * minionMsMultiplier;
        }

        if (minionAttackSpeed > 0)
        {
            currentMinionAttackSpeed = currentMinionAttackSpeed + minionAsIncrement +
                (skillProperties.level + minionAsIncrement) * minionAsMultiplier;
        }

        if (minionDamage > 0)
        {
            currentMinionDamage = currentMinionDamage + minionDmgIncrement +
                (skillProperties.level + minionDmgIncrement) * minionDmgMultiplier;
        }

        if (minionLifetime > 0)
        {
            currentMinionLifetime = currentMinionLifetime + minionLifeIncrement +
                (skillProperties.level + minionLifeIncrement) * minionLifeMultiplier;
        }

        if (minionDmgReceive > 0)
        {
            currentMinionDmgReceive = currentMinionDmgReceive + minionDmgReceiveIncrement +
                (skillProperties.level + minionDmgReceiveIncrement) * minionDmgReceiveMultiplier;

        }

        if(dealDamage > 0)
        {
            currentDealDamage = currentDealDamage + dealDamageIncrement +
                (skillProperties.level + dealDamageIncrement) * dealDamageMultiplier;
        }
    }

    public void AssignBossToBuff(BossBehaviour _designatedBoss)
    {
        assignedBoss = _designatedBoss;
    }

    public void AssignMinionToBuff(MinionBehaviour _designatedMinion)
    {
        assignedMinion = _designatedMinion;
    }

    public void AssignSubSummonerToBuff(SubSummonerBehaviour _designatedSubSummoner)
    {
        assignedSummoner = _designatedSubSummoner;
    }

    public void BuffMinionStart()
    {

        // Lifetime takes precedence over dealDamage, and both take precedence over the stat
        // changes, so a buff with a positive minionLifetime never applies the stat block.
        if (!isDebuff)
        {
            if (minionLifetime > 0f)
            {
                // The lifetime change is never undone; the 3 second Invoke only lets BuffMinionEnd
                // deactivate the object.
                assignedMinion.remainingLifeTime += currentMinionLifetime;
                Invoke("BuffMinionEnd", 3f);
            }
            else if (dealDamage > 0f)
            {
                assignedMinion.Heal((int)currentDealDamage);
                Invoke("BuffMinionEnd", 3f);
            }
            else
            {
                if (minionMoveSpeed > 0f)
                {
                    // BuffMinionEnd reverts by the current values, so they must not change between
                    // start and end. A LevelUp in between would revert a different amount than was
                    // applied.
                    assignedMinion.moveMentSpeed += currentMinionMoveSpeed;
                }

                if (minionAttackSpeed > 0f)
                {
                    assignedMinion.attackSpeed += currentMinionAttackSpeed;
                }

                if (minionDamage > 0f)
                {
                    // The same (int) cast is used in BuffMinionEnd, so a value of 2.7 adds and
                    // later removes exactly 2.
                    assignedMinion.damage += (int)currentMinionDamage;
                }

                if (minionDmgReceive > 0)
                {
                    // The reduction adds to any value already present, and BuffMinionEnd
                    // subtracts the same amount, leaving reductions from other sources in place.
                    assignedMinion.reduceDamage += currentMinionDmgReceive;
                }

                // When currentDuration is 0, no end is scheduled: the stat changes stay, and the
                // object stays active.
                if (currentDuration != 0)
                {
                    Invoke("BuffMinionEnd", currentDuration);
                }

            }
        }
        else
        {
            // Mirror of the buff branch with opposite signs; instant damage goes through
            // ReceiveDamage instead of Heal.
            if (minionLifetime > 0f)
            {
                assignedMinion.remainingLifeTime -= currentMinionLifetime;
                Invoke("BuffMinionEnd", 3f);
            }
            else if (dealDamage > 0f)
            {
                assignedMinion.ReceiveDamage((int)currentDealDamage);
                Invoke("BuffMinionEnd", 3f);
            }
            else
            {
                if (minionMoveSpeed > 0f)
                {
                    assignedMinion.moveMentSpeed -= currentMinionMoveSpeed;
                }

                if (minionAttackSpeed > 0f)
                {
                    assignedMinion.attackSpeed -= currentMinionAttackSpeed;
                }

                if (minionDamage > 0f)
                {
                    assignedMinion.damage -= (int)currentMinionDamage;
                }

                if (minionDmgReceive > 0)
                {
                    assignedMinion.reduceDamage -= currentMinionDmgReceive;
                }

                if (currentDuration != 0)
                {
                    Invoke("BuffMinionEnd", currentDuration);
                }
            }
        }
    }

    void BuffMinionEnd()
    {
        if (!isDebuff)
        {
            // The instant effects changed no stat that needs restoring, so ending them only
            // deactivates the object.
            if(minionLifetime > 0 || dealDamage > 0)
            {
                gameObject.SetActive(false);
                
            }
            else
            {
                if (minionMoveSpeed > 0f)
                {
                    assignedMinion.moveMentSpeed -= currentMinionMoveSpeed;
                }

                if (minionAttackSpeed > 0f)
                {
                    assignedMinion.attackSpeed -= currentMinionAttackSpeed;
                }

                if (minionDamage > 0)
                {
                    assignedMinion.damage -= (int)currentMinionDamage;
                }

                if (minionDmgReceive > 0f)
                {
                    assignedMinion.reduceDamage -= currentMinionDmgReceive;
                }

                gameObject.SetActive(false);
            }
        }
        else
        {
            // Debuff end restores what BuffMinionStart subtracted by adding the same amounts back.
            if (minionLifetime > 0 || dealDamage > 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                if (minionMoveSpeed > 0f)
                {
                    assignedMinion.moveMentSpeed += currentMinionMoveSpeed;
                }

                if (minionAttackSpeed > 0f)
                {
                    assignedMinion.attackSpeed += currentMinionAttackSpeed;
                }

                if (minionDamage > 0)
                {
                    assignedMinion.damage += (int)currentMinionDamage;
                }

                if (minionDmgReceive > 0f)
                {
                    assignedMinion.reduceDamage += currentMinionDmgReceive;
                }

                gameObject.SetActive(false);
            }

            
        }

        // Cleared after every branch, so a second call without a new assignment dereferences null.
        assignedMinion = null;
    }


    public void DebuffHeroStart()
    {
        if (!isBossSkill)
        {
            // Assigned rather than added, and DebuffHeroEnd writes 0, so the multiplier is 0 after
            // the end whatever it held before the start.
            assignedBoss.damageMultiplier = currentBossDamageAmplification;
        }
        else
        {
            PlayerStat.instance.SetAmplifyDamage(currentBossDamageAmplification);
        }


        // Only the debuff's own duration is used; nothing here checks whether another debuff is
        // still running on the same target.
        Invoke("DebuffHeroEnd", currentDuration);
    }

    private void DebuffHeroEnd()
    {
        if (!isBossSkill)
        {
            assignedBoss.damageMultiplier = 0;
        }
        else
        {
            PlayerStat.instance.SetAmplifyDamage(0f);
        }
        gameObject.SetActive(false);
    }

    public void BuffHeroStart()
    {

        if (!isBossSkill)
        {
            // A buff from a non-boss skill goes to the player's stats, while a debuff from one
            // goes to assignedBoss. Each side is buffed by its own skills and debuffed by the
            // other side's.
            PlayerStat.instance.BuffedUnitDeadHeal(currentUnitDeadHeal);
            PlayerStat.instance.SetExtraSkillDmg(currentSkillDamageAmplification);
        }
        else
        {
            assignedBoss.SetUnitDeadHealAmount(currentUnitDeadHeal);
            assignedBoss.SetExtraSkillDamage(currentSkillDamageAmplification);
        }

        Invoke("BuffHeroEnd", currentDuration);
    }

    void BuffHeroEnd()
    {
        if (!isBossSkill)
        {
            // Ending writes 0 rather than subtracting, so any other source that set these values
            // is cleared as well.
            PlayerStat.instance.BuffedUnitDeadHeal(0);
            PlayerStat.instance.SetExtraSkillDmg(0);
        }
        else
        {
            assignedBoss.SetUnitDeadHealAmount(0);
            assignedBoss.SetExtraSkillDamage(0);
        }

        gameObject.SetActive(false);
    }



    //Next Level Buff Stat calulate
    public float GetNextAtkReturnPercent()
    {
        // Returns only the amount the next LevelUp would add, not the new total. With increment
        // 0.05, level 2 and multiplier 0.01: 0.05 + 3.05 * 0.01 = 0.0805. The level + 1 matches
        // LevelUp only if the level has been raised before LevelUp reads it.
        return (atkReturnDmgPercentIncrement + (skillProperties.level + 1 + atkReturnDmgPercentIncrement)
           * atkReturnDmgPercentMultiplier);
    }

    public float GetNextSkillReturnPercent()
    {
        return (skillReturnDmgPercentIncrement + (skillProperties.level + 1 + skillReturnDmgPercentIncrement)
            * skillReturnDmgPercentMultiplier);
    }

    public int GetNextUnitDeadHeal()
    {
        // Truncates the multiplier term the same way LevelUp does for currentUnitDeadHeal.
        return (unitDeadHealIncrement + (int)((skillProperties.level + 1 + unitDeadHealIncrement) * unitDeadHealMultiplier));
    }

    public int GetNextManacostIncre()
    {
        // Mana delta preview: an increment of 2 with level 3 and multiplier 0.5 gives (3 + 1 + 2)
        // * 0.5 = 3, then 2 + 3 = 5.
        return (int)(manaCostIncrement + (int)((skillProperties.level + 1 + manaCostIncrement) * manaCostMultiplier));
    }

    public float GetNextDurationIncre()
    {
        // Duration grows by a flat step, so the preview is the same at every level.
        return durationIncrement;
    }

    public float GetNextBossAmpliIncre()
    {
        return (bossDmgAmpIncrement + (skillProperties.level + 1 + bossDmgAmpIncrement)
            * bossDmgAmpMultiplier);
    }


    public float GetNextSkillDmgAmpliIncre()
    {
        return (skillDmgAmpIncrement + (skillProperties.level + 1 + skillDmgAmpIncrement)
            * skillDmgAmpMultiplier);
    }

    public float GetNextMinionMsIncre()
    {
        return (minionMsIncrement + (skillProperties.level + 1 + minionMsIncrement)
            * minionMsMultiplier);
    }

    public float GetNextMinionAsIncre()
    {
        return (minionAsIncrement + (skillProperties.level + 1 + minionAsIncrement)
            * minionAsMultiplier);
    }

    public float GetNextMinionDmgIncre()
    {
        return (minionDmgIncrement + (skillProperties.level + 1 + minionDmgIncrement)
            * minionDmgMultiplier);
    }

    public float GetNextMinionLifeIncre()
    {
       return (minionLifeIncrement + (skillProperties.level + 1 + minionLifeIncrement)
            * minionLifeMultiplier);
    }

    public float GetNextMinionDmgReceive()
    {
        return (minionDmgReceiveIncrement + (skillProperties.level + 1 + minionDmgReceiveIncrement)
           * minionDmgReceiveMultiplier);
    }

    public float GetNextDealDamage()
    {
        return (dealDamageIncrement + (skillProperties.level + 1 + dealDamageIncrement)
           * dealDamageMultiplier);
    }
}

/// <summary>
/// Recipient kinds a SkillBuff can be set to through its target field.
/// </summary>
public enum BuffTarget
{
    PlayerHero,
    EnemyMinion,
    Summoner,
    AllyMinion,
    Boss
}
