/*
 * Serializable summoner record filled from JSON, carrying identity, art, level, upgrade costs and
 * base stats. Every stat getter scales its base value by its multiplier raised to level minus one,
 * so level 1 returns the base value. LevelUp spends card pieces, raises the level and unlocks
 * skills at levels 3, 5 and 7.
 */
using UnityEngine;

[System.Serializable]
public class SummonerN {
    
    #region FIELDS

    public string id;
    public string name;
    public string description;
    public string portraitName;
    public Sprite portrait;
    public string thumbName;
    public Sprite thumb;
    public int level;

    public Rarity rarity;
    
    /// <summary>
    /// Indexed by level - 1: entry 0 is the cost of going from level 1 to 2.
    /// </summary>
    [HideInInspector] public int[] upgradeCardCost;

    /// <summary>
    /// Card pieces owned. LevelUp subtracts the current level's card cost from it.
    /// </summary>
    public float cardPieceAmount;
    
    [HideInInspector] public int[] upgradeGoldCost;

    public float baseHealth;
    public float healthIncMult;
    public float baseMana;
    public float manaIncMult;
    public float baseDamage;
    public float dmgIncMult;
    public float baseHealthReg;
    public float healthRegIncMult;
    public float baseManaRegen;
    public float manaRegIncMult;

    public string[] minionIds;
    public string[] skillIds;
    
    public string projectilePrefabName;
    public GameObject projectilePrefab;
    
    public AudioClip introSound;
    public AudioClip ultiSound;

    private float battleRating;

    #endregion
    
    /// <summary>
    /// Copies identity, art, stats, ids, prefab and sounds, but not level, rarity, cardPieceAmount,
    /// the cost arrays or the asset name strings, which keep their defaults. The id arrays are
    /// shared by reference with the source.
    /// </summary>
    public SummonerN(SummonerN _summoner)
    {
        id = _summoner.id;
        name = _summoner.name;
        description = _summoner.description;

        portrait = _summoner.portrait;
        thumb = _summoner.thumb;

        baseHealth = _summoner.baseHealth;
        healthIncMult = _summoner.healthIncMult;
        baseMana = _summoner.baseMana;
        manaIncMult = _summoner.manaIncMult;
        baseDamage = _summoner.baseDamage;
        dmgIncMult = _summoner.dmgIncMult;
        baseHealthReg = _summoner.baseHealthReg;
        healthRegIncMult = _summoner.healthRegIncMult;
        baseManaRegen = _summoner.baseManaRegen;
        manaRegIncMult = _summoner.manaRegIncMult;

        minionIds = _summoner.minionIds;
        skillIds = _summoner.skillIds;

        projectilePrefab = _summoner.projectilePrefab;
        ultiSound = _summoner.ultiSound;
        introSound = _summoner.introSound;
    }
    
    #region METHOD

    /// <summary>
    /// returns 0 if lvl is 10 or more, or not above 0 (max lvl 10)
    /// </summary>
    public float GetCurrentUpgradeCardCost()
    {
        if (level > 0)
        {
            if (level < ConstantsN.MAX_LEVEL)
            {
                return upgradeCardCost[level - 1];
            }

            return 0;
        }

        return 0;
    }
    
    /// <summary>
    /// returns 0 if lvl is 10 or more, or not above 0 (max lvl 10)
    /// </summary>
    public float GetCurrentUpgradeGoldCost()
    {
        if (level > 0)
        {
            if (level < ConstantsN.MAX_LEVEL)
            {
                return upgradeGoldCost[level - 1];
            }

            return 0;
        }

        return 0;
    }

    /// <summary>
    /// Uses the cost of the current level before incrementing, so going from 3 to 4 spends
    /// upgradeCardCost[2]. Reaching 3, 5 or 7 sets skillIds[1], [2] or [3] to skill level 1 and,
    /// when online, saves that summoner's skills through SQLManagerN.
    /// </summary>
    public void LevelUp()
    {

        if (level != ConstantsN.MAX_LEVEL)
        {
            cardPieceAmount -= upgradeCardCost[(level - 1)];
            level++;
            if (level == 3)
            {
                SkillDatabase.instance.GetSkill(skillIds[1]).level = 1;
                if (!SQLManagerN.instance.offlineMode)
                {
                    SQLManagerN.instance.UpdateSkillCorou(id);
                }
            }
            else if (level == 5)
            {
                SkillDatabase.instance.GetSkill(skillIds[2]).level = 1;
                if (!SQLManagerN.instance.offlineMode)
                {
                    SQLManagerN.instance.UpdateSkillCorou(id);
                }
            }
            else if (level == 7)
            {
                SkillDatabase.instance.GetSkill(skillIds[3]).level = 1;
                if (!SQLManagerN.instance.offlineMode)
                {
                    SQLManagerN.instance.UpdateSkillCorou(id);
                }
            }
        }
    }

    #region BATTLERATING

    public float GetCurrentHealth()
    {
        // With baseHealth 1000, multiplier 1.1 and level 3, this gives 1000 * 1.21 = 1210.
        return baseHealth * Mathf.Pow(healthIncMult, level - 1);
    }

    public float GetBattleRating()
    {
        // Health times health regen, plus mana times mana regen, plus damage: with 1000, 5, 200, 2
        // and 50 the rating is 5450. The result is also cached in battleRating.
        battleRating = GetCurrentHealth() * GetCurrentHealthRegen() + GetCurrentMana() * GetCurrentManaRegen() +
                       GetCurrentDamage();
        return battleRating;
    }

    public float GetCurrentMana()
    {
        return baseMana * Mathf.Pow(manaIncMult, level - 1);
    }

    public float GetCurrentDamage()
    {
        return baseDamage * Mathf.Pow(dmgIncMult, level - 1);
    }

    public float GetCurrentHealthRegen()
    {
        return baseHealthReg * Mathf.Pow(healthRegIncMult, level - 1);
    }

    public float GetCurrentManaRegen()
    {
        return baseManaRegen * Mathf.Pow(manaRegIncMult, level - 1);
    }

    #endregion





    #endregion
}
