/*
 * Holds the numbers of a direct-target skill and applies them on hit, either from the player to a
 * boss or from a boss's skill to the player. Each stat has a base, an increment, a multiplier and
 * a current value. Awake or ResetLevel copy the bases into the current values, and LevelUp, called
 * after SkillNEW has raised its level, grows them.
 */
using UnityEngine;

public class SkillDirectTarget : MonoBehaviour
{
    public int manaCost;
    public int manaCostIncrement;
    public float manaCostMultiplier;
    public int currentManaCost;
    public float cooldown;
    public float currentCooldown;

    public float damage;
    public float damageIncrement;
    public float damageMultiplier;
    public float currentDamage;

    [Header("Drain")]
    public bool isDrain;
    public float drainHealth;
    public float drainHealthIncrement; //make this increment cause health is big number
    public float drainHealthMultiplier;
    public float currentDrainHealth;
    public float drainMana;
    public float drainManaIncrement; //make this increment cause health is big number
    public float drainManaMultiplier;
    public float currentDrainMana;

    [Header("Stun")]
    public bool isStun;
    public float stunDuration;
    public float stunDurationIncrement;
    public float stunDurationMultiplier;
    public float currentStunDuration;

    [Header("Camera Shake")]
    public float castShakeAmount;
    public float castShakeDuration;

    private SkillNEW skillProperties;

    public bool instantiatedInBattle { get; set; }
    public bool isBossSkill { get; set; }
    public BossBehaviour ownerOfSkill { get; set; }

    private void Awake()
    {
        skillProperties = GetComponent<SkillNEW>();

        // When instantiatedInBattle is true the current values are kept instead of being reset
        // from the bases.
        if (instantiatedInBattle)
            return;

        currentManaCost = manaCost;
        currentCooldown = cooldown;

        currentDamage = damage;
        currentDrainMana = drainMana;
        currentDrainHealth = drainHealth;

        currentStunDuration = stunDuration;
    }

    public void CastShakeCamera()
    {
        PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
    }

    public void ResetLevel()
    {
        currentManaCost = manaCost;
        currentCooldown = cooldown;

        currentDamage = damage;
        currentDrainMana = drainMana;
        currentDrainHealth = drainHealth;

        currentStunDuration = stunDuration;
    }

    /// <summary>
    /// Reads the already raised level from SkillNEW. With current damage 10, damageIncrement 2,
    /// damageMultiplier 0.5 and new level 3, damage becomes 10 + 2 + (3 + 2) * 0.5 = 14.5. Mana
    /// cost, drain and stun truncate the multiplied part to an int first. Cooldown never changes
    /// with level.
    /// </summary>
    public void LevelUp()
    {
        currentManaCost = currentManaCost + manaCostIncrement + (int)((skillProperties.level + manaCostIncrement) * manaCostMultiplier);
        currentDamage = currentDamage + damageIncrement + ((skillProperties.level + damageIncrement) * damageMultiplier);

        // Drain amounts grow only when isDrain is set and their base is above zero, so a zero base
        // stays zero.
        if (isDrain)
        {
            if (drainHealth > 0)
            {
                currentDrainHealth = currentDrainHealth + drainHealthIncrement + (int)((skillProperties.level + drainHealthIncrement) * drainHealthMultiplier);
            }
            if (drainMana > 0)
            {
                currentDrainMana = currentDrainMana + drainManaIncrement + (int)((skillProperties.level + drainManaIncrement) * drainManaMultiplier);
            }
        }

        if (isStun)
        {
            currentStunDuration = currentStunDuration + stunDurationIncrement + (int)((skillProperties.level + stunDurationIncrement) * stunDurationMultiplier);
        }
    }

    public void HitBoss(BossBehaviour _bossTargeted)
    {
        // Damage sent is the current damage plus PlayerStat's extra skill damage, truncated.
        // Whatever TakeDamage returns is then taken from the player's HP.
        PlayerStat.instance.ReduceHP((int)_bossTargeted.TakeDamage(true, (int)(currentDamage + PlayerStat.instance.GetExtraSkillDmg())));

        // Stun and both drains apply whatever the current values hold, whether or not isStun or
        // isDrain is set.
        _bossTargeted.Stunned(currentStunDuration);
        PlayerStat.instance.RestoreMana((int)currentDrainMana);
        PlayerStat.instance.RestoreHP((int)currentDrainHealth);
    }

    public void HitPlayer()
    {
        // Mirror of HitBoss for a boss-owned skill. ownerOfSkill must be set, the boss's extra
        // skill damage is added, the value ReduceHP returns is dealt back to the boss, and only
        // health is drained.
        ownerOfSkill.TakeDamage((int)PlayerStat.instance.ReduceHP(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
        MinionSpawner.singleton.Stunned(currentStunDuration);
        ownerOfSkill.RestoreHp((int)currentDrainHealth);
    }

    /// <summary>
    /// Each GetNext method previews what the next LevelUp adds, using level + 1 because LevelUp
    /// runs after the level is raised. With level 2, manaCostIncrement 3 and multiplier 0.5 this
    /// gives 3 + (int)(6 * 0.5) = 6.
    /// </summary>
    public int GetNextManacostIncre()
    {
        return manaCostIncrement + (int)((skillProperties.level + 1 + manaCostIncrement) * manaCostMultiplier);
    }
    public float GetNextDmgIncre()
    {
        return damageIncrement + (int)((skillProperties.level + 1 + damageIncrement) * damageMultiplier);
    }
    public float GetNextHpDrain()
    {
        return drainHealthIncrement + ((skillProperties.level + 1 + drainHealthIncrement) * drainHealthMultiplier);
    }
    public float GetNextManaDrain()
    {
        return drainManaIncrement + ((skillProperties.level + 1 + drainManaIncrement) * drainManaMultiplier);
    }
    public float GetNextStunDuration()
    {
        return stunDurationIncrement + ((skillProperties.level + 1 + stunDurationIncrement) * stunDurationMultiplier);
    }
}
