/*
 * Serializable stat record for one minion type, parsed from JSON by MinionDatabaseN and then given
 * its loaded sprites and prefab. Health and damage grow geometrically with level, the trait tier
 * steps up at levels 6 and 9, and upgrade costs come from per-level arrays indexed by level minus
 * one. The copy constructor makes a separate record for independent level and card state, while
 * its arrays stay shared with the source.
 */
using UnityEngine;

[System.Serializable]
public class MinionN
{
    public string           id;

    public string           name;

    [TextArea(2, 5)]
    public string           description;

    public string           portraitSpriteName;

    public Sprite           portrait;

    public string           thumbSpriteName;

    public Sprite           thumb;

    public int              level;

    public Rarity           rarity;
    
    public int[]            upgradeCardCost;

    public int              cardPieceAmount;

    public int[]            upgradeSoulCost;

    public float            baseHealth;

    public float            healthIncMult;

    public float            manaCost;

    public float            baseDamage;

    public float            dmgIncMult;

    public float            attackSpeed;

    public float            movementSpeed;

    public float            lifeTime;

    public float            tapPerCharge;

    public float            maxChargeCount;

    public bool             isRange;

    public float            attackRange;

    /// <summary>
    /// Three slots, matching the three trait checks in MinionDatabaseN.LoadMinions.
    /// </summary>
    public string[]         traitsIdToSelect = new string[3];

    public string           selectedTraitId;

    public string           prefabName;

    public GameObject       prefab;

    /// <summary>
    /// Overwritten on every GetBattleRating call.
    /// </summary>
    private float           battleRating;


    /// <summary>
    /// Arrays are copied by reference, so editing upgradeCardCost, upgradeSoulCost or
    /// traitsIdToSelect through one copy changes the other.
    /// </summary>
    public MinionN(MinionN _minion)
    {
        id                  = _minion.id;
        name                = _minion.name;
        description         = _minion.description;
        portrait            = _minion.portrait;
        thumb               = _minion.thumb;
        level               = _minion.level;
        rarity              = _minion.rarity;
        thumb               = _minion.thumb;

        upgradeCardCost     = _minion.upgradeCardCost;
        cardPieceAmount     = _minion.cardPieceAmount;
        upgradeSoulCost     = _minion.upgradeSoulCost;

        baseHealth          = _minion.baseHealth;
        healthIncMult       = _minion.healthIncMult;
        manaCost            = _minion.manaCost;
        baseDamage          = _minion.baseDamage;
        dmgIncMult          = _minion.dmgIncMult;
        attackSpeed         = _minion.attackSpeed;
        movementSpeed       = _minion.movementSpeed;
        lifeTime            = _minion.lifeTime;
        tapPerCharge        = _minion.tapPerCharge;
        maxChargeCount      = _minion.maxChargeCount;
        isRange             = _minion.isRange;
        attackRange         = _minion.attackRange;
        traitsIdToSelect    = _minion.traitsIdToSelect;
        selectedTraitId     = _minion.selectedTraitId;
    }

    /// <summary>
    /// Spends the cost for the current level, then advances; at level 2 it subtracts
    /// upgradeCardCost[1]. Callers must check affordability and the level cap, and level must be at
    /// least 1.
    /// </summary>
    public void LevelUp()
    {
        cardPieceAmount -= upgradeCardCost[level - 1];
        level += 1;
    }

    public float GetCurrentHealth()
    {
        // Geometric growth: baseHealth 100, healthIncMult 1.1 and level 3 give 100 * 1.1^2 = 121.
        return baseHealth * Mathf.Pow(healthIncMult, level - 1);
    }

    /// <summary>
    /// Ranged units double the attack-range term and melee units double the health term; both scale
    /// damage per attack time by lifetime and divide by mana cost and 100. With health 100, damage
    /// 10, attackSpeed 1, lifeTime 20, attackRange 2 and manaCost 4, both branches give 200. A zero
    /// attackSpeed or manaCost yields infinity or NaN.
    /// </summary>
    public float GetBattleRating()
    {
        if (isRange)
        {
            battleRating = ( (GetCurrentHealth() * 1) * ( (GetCurrentDamage() / attackSpeed) * lifeTime * (attackRange*2)) / manaCost ) / 100;
        }
        else
        {
            battleRating = ((GetCurrentHealth()*2) * ((GetCurrentDamage() / attackSpeed) * lifeTime * (attackRange * 1)) / manaCost) / 100;
        }            
        return battleRating;
    }

    /// <summary>
    /// Same formula evaluated at _level instead of the current level.
    /// </summary>
    public float GetCurrentHealth(int _level)
    {
        return baseHealth * Mathf.Pow(healthIncMult, _level - 1);
    }

    public float GetCurrentDamage()
    {
        // Damage uses the same geometric growth as health, with dmgIncMult.
        return baseDamage * Mathf.Pow(dmgIncMult, level - 1);
    }

    public float GetCurrentDamage(int _level)
    {
        return baseDamage * Mathf.Pow(dmgIncMult, _level - 1);
    }

    /// <summary>
    /// Levels 1 to 5 give tier 1, 6 to 8 give tier 2, and 9 and above give tier 3.
    /// </summary>
    public int GetCurrentTraitLevel()
    {
        int result = 1;
        if (level >= 9)
            result = 3;
        else if (level >= 6)
            result = 2;

        return result;
    }

    public int GetCurrentTraitLevel(int _level)
    {
        int result = 1;
        if (_level >= 9)
            result = 3;
        else if (_level >= 6)
            result = 2;

        return result;
    }

    /// <summary>
    /// Returns 0 at level 0 or at and above ConstantsN.MAX_LEVEL; otherwise levels 1 to MAX_LEVEL-1
    /// read indices 0 to MAX_LEVEL-2, so the array needs MAX_LEVEL-1 entries.
    /// </summary>
    public float GetCurrentCardUpgradeCost()
    {
        if (level > 0)
        {
            if (level < ConstantsN.MAX_LEVEL)
                return upgradeCardCost[level - 1];
            else
                return 0;
        }
        return 0;
    }
    
    /// <summary>
    /// Same bounds and indexing as the card cost, read from upgradeSoulCost.
    /// </summary>
    public float GetCurrentSoulUpgradeCost()
    {
        if (level > 0)
        {
            if (level < ConstantsN.MAX_LEVEL)
                return upgradeSoulCost[level - 1];
            else
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// Progress toward the next upgrade: 15 pieces against a cost of 20 gives 0.75. The float cast
    /// avoids integer division, and the result exceeds 1 when extra pieces are held.
    /// </summary>
    public float GetCardPieceRate()
    {
        if (level > 0)
        {
            if (level < ConstantsN.MAX_LEVEL)
                return cardPieceAmount / (float)upgradeCardCost[level - 1];
            else
                return 0;
        }
        return 0;
    }
}
