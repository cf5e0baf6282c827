/*
 * Holds one skill's inspector-edited settings, grouped by skill type, and turns them into values
 * for the current level. Scaling uses level - 1, so level 1 yields the base numbers. Damage, mana
 * cost and passive stats grow by compounding (base * mult^(level-1)). Buff and debuff multipliers
 * grow by adding (base + (level-1) * increase). Projectile and impact counts step up through
 * integer division. GetDescription fills the description text with the same formulas, so the shown
 * text matches what the getters hand to the behaviours that use the skill.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SkillN {
	// Skill Architecture
	public string id;
	public string name;
	[TextArea(1, 5)] public string description;
	public Sprite icon;
	public SkillTypeN type;
	public Rarity rarity;
	/// <summary>
	/// Level 1 means the base values. Passive getters and GetCurrentUpgradeGoldCost treat a level
	/// of 0 or below as not owned and return 0.
	/// </summary>
	public int level;
	public float cooldown;
	public float manaCost;
	/// <summary>
	/// Compounds per level: manaCost 10 with 1.2 gives 10, 12 and 14.4 at levels 1 to 3.
	/// </summary>
	public float manaIncreaseMult;
	/// <summary>
	/// Read at index level - 1, so the array needs at least MAX_LEVEL - 1 entries.
	/// </summary>
	[HideInInspector] public int[] upgradeGoldCost;
	public GameObject prefab;


	[Header("Projectile type properties.")]
	public bool projectileDirectHit;
	public float projectileSpeed;
	public float projectileDamage;
	/// <summary>
	/// Compounding factor: damage 100 with 1.1 at level 3 gives 100 * 1.1^2 = 121.
	/// </summary>
	public float projectileDamageIncreaseMult;
	public int projectileCount;
	[Tooltip("Projectile count will increase by 1 per how many level. If set to 2, every 2 level projectile count + 1.")]
	public int projectileCountIncreaseLevel;
	public float projectileStayAfterHitDuration;

	[Header("Multi Projectile Delay.")]
	[Tooltip("Batch = survive count. If 2 boss survive, after 2 projectile shoot will delay.")]
	public float batchDelay;



	[Header("Aoe type properties.")]
	public int aoeImpactCount;
	/// <summary>
	/// Same stepping as projectileCountIncreaseLevel, and also must not be zero.
	/// </summary>
	public int aoeImpactCountIncreaseLevel;
	public float aoeImpactDamage;
	public float aoeDamageIncreaseMult;
	public float aoeDuration;

	[Header("Aoe Special")]
	public float aoeDpsDamage;
	public float aoeDpsDamageIncreaseMult;
	public float aoeDpsInterval;


	[Header("Buff type properties.")]
	public float buffDuration;

	[Header("Buff ally.")]
	public float buffAllyLifetimeMult;
	/// <summary>
	/// Each Increase field below is added once per level above 1: mult 0.2 with increase 0.05 at
	/// level 3 gives 0.3.
	/// </summary>
	public float buffAllyLifetimeMultIncrease;
	public float buffAllyAttackMult;
	public float buffAllyAttackMultIncrease;
	public float buffAllyHealthMult;
	public float buffAllyHealthMultIncrease;
	public float buffAllySpeedMult;
	public float buffAllySpeedMultIncrease;

	[Header("Debuff ally.")]
	public float debuffAllyLifetimeMult;
	public float debuffAllyLifetimeMultIncrease;
	public float debuffAllyAttackMult;
	public float debuffAllyAttackMultIncrease;
	public float debuffAllySpeedMult;
	public float debuffAllySpeedMultIncrease;
	public float debuffAllyAmplifyDamageMult;
	public float debuffAllyAmplifyDamageMultIncrease;


	[Header("Buff enemy.")]
	public float buffEnemyLifetimeMult;
	public float buffEnemyLifetimeMultIncrease;
	public float buffEnemyAttackMult;
	public float buffEnemyAttackMultIncrease;
	public float buffEnemyHealthMult;
	public float buffEnemyHealthMultIncrease;
	public float buffEnemySpeedMult;
	public float buffEnemySpeedMultIncrease;

	[Header("Debuff enemy.")]
	public float debuffEnemyLifetimeMult;
	public float debuffEnemyLifetimeMultIncrease;
	public float debuffEnemyAttackMult;
	public float debuffEnemyAttackMultIncrease;
	public float debuffEnemySpeedMult;
	public float debuffEnemySpeedMultIncrease;
	public float debuffEnemyAmplifyDamageMult;
	public float debuffEnemyAmplifyDamageMultIncrease;



	[Header("Passive type properties.")]
	public float passiveMaxMana;
	/// <summary>
	/// Each IncMult field in this group compounds like the damage multipliers: value *
	/// IncMult^(level-1).
	/// </summary>
	public float passiveMaxManaIncMult;
	public float passiveMaxHp;
	public float passiveMaxHpIncMult;
	public float passiveManaRegen;
	public float passiveManaRegenIncMult;
	public float passiveHpRegen; // This regeneration is percentage based. 10% per second regen. This is percentage value.
	public float passiveHpRegenIncMult;
	public float passiveMinionSpeed;
	public float passiveMinionSpeedIncMult;
	public float passiveMinionHealth;
	public float passiveMinionHealthIncMult;
	public float passiveMinionManaCostReduction;
	public float passiveMinionManaCostReductionIncMult;


	[Header("Spawn type properties.")]
	public string spawnMinionId;
	public int spawnMinionCount;
	public float spawnMinionHealth;
	public float spawnMinionHealthIncMult;
	public float spawnMinionAttack;
	public float spawnMinionAttackIncMult;
	public float spawnMinionAttackSpeed;
	public float spawnMinionMoveSpeed;
	public float spawnMinionLifeTime;


	[Header("Projectile/Aoe Shared Special Effects")]
	[Tooltip("Put as 0 if no slow.")]
	public float slowDuration;
	public float slowAmount;
	[Tooltip("Put as 0 if no dps.")]
	public float dpsDuration;
	[Tooltip("If 0.5, Dps Damage = 50% of projectile damage.")]
	public float dpsMult;
	[Tooltip("Put as 0 if no amplify.")]
	public float amplifyDuration;
	[Tooltip("2 = x2 damage")]
	public float amplifyMult;
	[Tooltip("If 0.5, LifeSteal Amount = 50% of projectile damage.")]
	public float lifeStealMult;
	[Tooltip("Delay after each skill if there is multiple skill counts for one skill cast.")]
	public float normalDelay;

	/// <summary>
	/// Give this entity a level up.
	/// </summary>
	public void LevelUp() {
		// Does nothing once level equals ConstantsN.MAX_LEVEL, which caps upgrades.
		if(level != ConstantsN.MAX_LEVEL) {
			level++;
		}
	}

	// Current upgrade cost based on level.
	public float GetCurrentUpgradeGoldCost() {
		// Level 3 reads upgradeGoldCost[2], the price to go from 3 to 4. At max level, or with no
		// level, there is nothing to buy, so it returns 0.
		if(level > 0) {
			if(level < ConstantsN.MAX_LEVEL) {
				return upgradeGoldCost[level - 1];
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}



	/// <summary>
	/// Get the formatted property values and in a string.
	/// </summary>
	public string GetDescription() {
		// description is a composite format string whose {n} slots must match the argument order
		// of each case. A slot index beyond the supplied arguments makes string.Format throw a
		// FormatException.
		switch(type) {
			case SkillTypeN.projectile:
				// Slots: {0} count, {1} damage, {2} dps damage, {3} dps duration, {4} life steal,
				// {5} amplify duration, {6} slow duration, {7} mana cost. Damage 100, mult 1.1,
				// level 3 renders {1} as "121".
				return string.Format(description,
									 projectileCount + (level - 1) / projectileCountIncreaseLevel,
									 (projectileDamage * Mathf.Pow(projectileDamageIncreaseMult, level - 1)).ToString("F0"),
									 (projectileDamage * Mathf.Pow(projectileDamageIncreaseMult, level - 1) * dpsMult).ToString("F0"),
									 dpsDuration.ToString("F0"),
									 (projectileDamage * Mathf.Pow(projectileDamageIncreaseMult, level - 1) * lifeStealMult).ToString("F0"),
									 amplifyDuration.ToString("F0"),
									 slowDuration.ToString("F0"),
									 (manaCost * Mathf.Pow(manaIncreaseMult, level - 1)).ToString("F0"));
			case SkillTypeN.aoe:
				// Slots: {0} impact count, {1} aoeDuration, {2} impact damage, {3} aoe dps damage,
				// {4} dps from impact damage, {5} dps duration, {6} life steal, {7} amplify
				// duration, {8} slow duration, {9} mana cost.
				return string.Format(description,
									 aoeImpactCount + (level - 1) / aoeImpactCountIncreaseLevel,
									 aoeDuration.ToString(),
									 (aoeImpactDamage * Mathf.Pow(aoeDamageIncreaseMult, level - 1)).ToString("F0"),
									 (aoeDpsDamage * Mathf.Pow(aoeDpsDamageIncreaseMult, level - 1)).ToString("F0"),
									 (aoeImpactDamage * Mathf.Pow(aoeDamageIncreaseMult, level - 1) * dpsMult).ToString("F0"),
									 dpsDuration.ToString("F0"),
									 (aoeImpactDamage * Mathf.Pow(aoeDamageIncreaseMult, level - 1) * lifeStealMult).ToString("F0"),
									 amplifyDuration.ToString("F0"),
									 slowDuration.ToString("F0"),
									 (manaCost * Mathf.Pow(manaIncreaseMult, level - 1)).ToString("F0"));
			case SkillTypeN.buff:
				// Slots 0 to 15 are multipliers shown as percentages (0.3 shows as "30"). Ally
				// buffs are 0 to 3, ally debuffs 4 to 7, enemy buffs 8 to 11 and enemy debuffs 12
				// to 15. Within each debuff group amplify comes before speed. {16} is buff
				// duration and {17} is mana cost.
				return string.Format(description,
									 ((buffAllyLifetimeMult + ((level - 1) * buffAllyLifetimeMultIncrease)) * 100).ToString(),
									 ((buffAllyAttackMult + ((level - 1) * buffAllyAttackMultIncrease)) * 100).ToString(),
									 ((buffAllyHealthMult + ((level - 1) * buffAllyHealthMultIncrease)) * 100).ToString(),
									 ((buffAllySpeedMult + ((level - 1) * buffAllySpeedMultIncrease)) * 100).ToString(),
									 ((debuffAllyLifetimeMult + ((level - 1) * debuffAllyLifetimeMultIncrease)) * 100).ToString(),
									 ((debuffAllyAttackMult + ((level - 1) * debuffAllyAttackMultIncrease)) * 100).ToString(),
									 ((debuffAllyAmplifyDamageMult + ((level - 1) * debuffAllyAmplifyDamageMultIncrease)) * 100).ToString(),
									 ((debuffAllySpeedMult + ((level - 1) * debuffAllySpeedMultIncrease)) * 100).ToString(),
									 ((buffEnemyLifetimeMult + ((level - 1) * buffEnemyLifetimeMultIncrease)) * 100).ToString(),
									 ((buffEnemyAttackMult + ((level - 1) * buffEnemyAttackMultIncrease)) * 100).ToString(),
									 ((buffEnemyHealthMult + ((level - 1) * buffEnemyHealthMultIncrease)) * 100).ToString(),
									 ((buffEnemySpeedMult + ((level - 1) * buffEnemySpeedMultIncrease)) * 100).ToString(),
									 ((debuffEnemyLifetimeMult + ((level - 1) * debuffEnemyLifetimeMultIncrease)) * 100).ToString(),
									 ((debuffEnemyAttackMult + ((level - 1) * debuffEnemyAttackMultIncrease)) * 100).ToString(),
									 ((debuffEnemyAmplifyDamageMult + ((level - 1) * debuffEnemyAmplifyDamageMultIncrease)) * 100).ToString(),
									 ((debuffEnemySpeedMult + ((level - 1) * debuffEnemySpeedMultIncrease)) * 100).ToString(),
									 buffDuration.ToString("F0"),
									 (manaCost * Mathf.Pow(manaIncreaseMult, level - 1)).ToString("F0"));
			case SkillTypeN.passive:
				// Slots: {0} max HP, {1} max mana, {2} HP regen and {3} mana regen with one
				// decimal, {4} minion speed percent, {5} minion health, {6} mana cost reduction
				// percent.
				return string.Format(description,
									 (passiveMaxHp * Mathf.Pow(passiveMaxHpIncMult, level - 1)).ToString("F0"),
									 (passiveMaxMana * Mathf.Pow(passiveMaxManaIncMult, level - 1)).ToString("F0"),
									 (passiveHpRegen * Mathf.Pow(passiveHpRegenIncMult, level - 1)).ToString("F1"),
									 (passiveManaRegen * Mathf.Pow(passiveManaRegenIncMult, level - 1)).ToString("F1"),
									 (passiveMinionSpeed * Mathf.Pow(passiveMinionSpeedIncMult, level - 1) * 100).ToString("F0"),
									 (passiveMinionHealth * Mathf.Pow(passiveMinionHealthIncMult, level - 1)).ToString("F0"),
									 (passiveMinionManaCostReduction * Mathf.Pow(passiveMinionManaCostReductionIncMult, level - 1) * 100).ToString("F0"));
		}
		// Reached for spawn and for any type without a case.
		return string.Empty;
	}


	public float GetCurrentManaCost() {
		// Same compounding formula as the mana slot in GetDescription.
		return manaCost * Mathf.Pow(manaIncreaseMult, (level - 1));
	}

	public float GetCurrentProjectileDamage() {
		return (projectileDamage * Mathf.Pow(projectileDamageIncreaseMult, (level - 1)));
	}
	public float GetCurrentProjectileCount() {
		// Integer division drops the remainder, so the count rises only at every
		// projectileCountIncreaseLevel-th level.
		return (projectileCount + (level - 1) / projectileCountIncreaseLevel);
	}

	public float GetCurrentAoeDamage() {
		return (aoeImpactDamage * Mathf.Pow(aoeDamageIncreaseMult, (level - 1)));
	}
	public float GetCurrentAoeDpsDamage() {
		return aoeDpsDamage * Mathf.Pow(aoeDpsDamageIncreaseMult, (level - 1));
	}

	public float GetCurrentAoeImpactCount() {
		return (aoeImpactCount + (level - 1) / aoeImpactCountIncreaseLevel);
	}


	public float GetCurrentBuffAllyLifetime() {
		// The buff and debuff getters below all follow this additive pattern and return a raw
		// multiplier, not a percentage.
		return (buffAllyLifetimeMult + ((level - 1) * buffAllyLifetimeMultIncrease));
	}

	public float GetCurrentBuffAllyAttack() {
		return (buffAllyAttackMult + ((level - 1) * buffAllyAttackMultIncrease));
	}

	public float GetCurrentBuffAllyHealth() {
		return (buffAllyHealthMult + ((level - 1) * buffAllyHealthMultIncrease));
	}

	public float GetCurrentBuffAllySpeed() {
		return (buffAllySpeedMult + ((level - 1) * buffAllySpeedMultIncrease));
	}

	public float GetCurrentDebuffAllyLifetime() {
		return (debuffAllyLifetimeMult + ((level - 1) * debuffAllyLifetimeMultIncrease));
	}

	public float GetCurrentDebuffAllyAttack() {
		return (debuffAllyAttackMult + ((level - 1) * debuffAllyAttackMultIncrease));
	}

	public float GetCurrentDebuffAllySpeed() {
		return (debuffAllySpeedMult + ((level - 1) * debuffAllySpeedMultIncrease));
	}

	public float GetCurrentDebuffAllyAmplifyDamage() {
		return (debuffAllyAmplifyDamageMult + ((level - 1) * debuffAllyAmplifyDamageMultIncrease));
	}


	public float GetCurrentBuffEnemyLifetime() {
		return (buffEnemyLifetimeMult + ((level - 1) * buffEnemyLifetimeMultIncrease));
	}

	public float GetCurrentBuffEnemyAttack() {
		return (buffEnemyAttackMult + ((level - 1) * buffEnemyAttackMultIncrease));
	}

	public float GetCurrentBuffEnemyHealth() {
		return (buffEnemyHealthMult + ((level - 1) * buffEnemyHealthMultIncrease));
	}

	public float GetCurrentBuffEnemySpeed() {
		return (buffEnemySpeedMult + ((level - 1) * buffEnemySpeedMultIncrease));
	}

	public float GetCurrentDebuffEnemyLifetime() {
		return (debuffEnemyLifetimeMult + ((level - 1) * debuffEnemyLifetimeMultIncrease));
	}

	public float GetCurrentDebuffEnemyAttack() {
		return (debuffEnemyAttackMult + ((level - 1) * debuffEnemyAttackMultIncrease));
	}

	public float GetCurrentDebuffEnemySpeed() {
		return (debuffEnemySpeedMult + ((level - 1) * debuffEnemySpeedMultIncrease));
	}

	public float GetCurrentDebuffEnemyAmplifyDamage() {
		return (debuffEnemyAmplifyDamageMult + ((level - 1) * debuffEnemyAmplifyDamageMultIncrease));
	}


	public float GetCurrentPassiveMaxHp() {
		// The passive getters below return 0 when the skill is not learned, so a caller can add
		// their results without checking the level.
		if(level > 0) {
			return passiveMaxHp * Mathf.Pow(passiveMaxHpIncMult, (level - 1));
		} else {
			return 0;
		}
	}
	public float GetCurrentPassiveMaxMana() {
		if(level > 0) {
			return (passiveMaxMana * Mathf.Pow(passiveMaxManaIncMult, (level - 1)));
		} else {
			return 0;
		}
	}
	public float GetCurrentPassiveHpRegen() {
		if(level > 0) {
			return (passiveHpRegen * Mathf.Pow(passiveHpRegenIncMult, (level - 1)));
		} else {
			return 0;
		}
	}

	public float GetCurrentPassiveManaRegen() {
		if(level > 0) {
			return (passiveManaRegen * Mathf.Pow(passiveManaRegenIncMult, (level - 1)));
		} else {
			return 0;
		}
	}

	public float GetCurrentPassiveMinionHealth() {
		if(level > 0) {
			return (passiveMinionHealth * Mathf.Pow(passiveMinionHealthIncMult, (level - 1)));
		} else {
			return 0;
		}
	}

	public float GetCurrentPassiveMinionSpeed() {
		if(level > 0) {
			return (passiveMinionSpeed * Mathf.Pow(passiveMinionSpeedIncMult, (level - 1)));
		} else {
			return 0;
		}
	}

	public float GetCurrentPassiveMinionManaCostReduction() {
		// At level 0 or below this returns 1 instead of 0.
		if (level > 0) {
			Debug.Log(level);
			Debug.Log(passiveMinionManaCostReductionIncMult);
			Debug.Log(Mathf.Pow(passiveMinionManaCostReductionIncMult, level));
			return (passiveMinionManaCostReduction * Mathf.Pow(passiveMinionManaCostReductionIncMult, level));
		} else {
			return 1;
		}
	}
}

/// <summary>
/// The JSON data stores the type as its number, so the order is fixed.
/// </summary>
public enum SkillTypeN
{
    projectile,
    aoe,
    buff,
    /// <summary>
    /// GetDescription has no spawn case, so spawn skills get an empty description.
    /// </summary>
    spawn,
    passive
}
