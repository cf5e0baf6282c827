using UnityEngine;

/// <summary>
/// A power-up. Level 0 is locked; LevelUp on a locked one unlocks it at level 1 for free (its first
/// card). Each later level costs pieces and gold, both growing per level, up to maxLevel. The stats
/// are base + (level - 1) * their increase, and GetNext* give that increase.
/// </summary>
[System.Serializable]
public class Enhancement
{
    public string enchancementName;
    public string description;
    public Sprite icon;
    public bool isUnlocked;
    public bool isPassive;
    public int level;
    public int maxLevel = 10;
    public int currentPieces;

    public int basePiecesToLevel;
    public int piecesIncreaseRate;
    public int baseGoldToLevel;
    public int goldIncreaseRate;

    public float cooldown;
    public int manaCost;

    public int baseProjectile;
    public int projectileIncreaseRate;
    public int baseRecoverHp;
    public int recoverHpIncreaseRate;
    public int baseRecoverMana;
    public int recoverManaIncreaseRate;
    public int baseManaRecForBoss;
    public int manaRecForBossIncreaseRate;
    public float baseManaRegen;
    public float manaRegenIncreaseRate;

    public int currentPiecesToLevel { get; private set; }
    public int currentGoldToLevel { get; private set; }
    public int currentProjectile { get; private set; }
    public int currentRecoverHp { get; private set; }
    public int currentRecoverMana { get; private set; }
    public int currentManaRecForBoss { get; private set; }
    public float currentManaRegen { get; private set; }

    public bool GetCanLevelUp()
    {
        return isUnlocked && level < maxLevel && currentPieces >= currentPiecesToLevel
            && SaveDataManager.singleton.saveData.totalGold >= currentGoldToLevel;
    }

    public float GetLevelUpProgress()
    {
        return (float)currentPieces / currentPiecesToLevel;
    }

    public string GetLevelUpProgressText()
    {
        return currentPieces + "/" + currentPiecesToLevel;
    }

    public int GetNextProjectileNum()
    {
        return projectileIncreaseRate;
    }

    public int GetNextRecHP()
    {
        return recoverHpIncreaseRate;
    }

    public int GetNextRecMana()
    {
        return recoverManaIncreaseRate;
    }

    public int GetNextBossManaRec()
    {
        return manaRecForBossIncreaseRate;
    }

    public float GetNextManaRegen()
    {
        return manaRegenIncreaseRate;
    }

    /// <summary>
    /// Unlocks a locked power-up; otherwise spends the pieces and gold of the next level, if it can.
    /// </summary>
    public void LevelUp()
    {
        if (!isUnlocked)
        {
            isUnlocked = true;
            SetLevel(1);
            return;
        }
        if (!GetCanLevelUp())
            return;

        currentPieces -= currentPiecesToLevel;
        HomeDisplayUI.Singleton.UpdateGold(-currentGoldToLevel);
        SetLevel(level + 1);
    }

    /// <summary>
    /// Sets the level and the costs and stats that go with it, spending nothing.
    /// </summary>
    public void SetLevel(int _level)
    {
        level = _level;
        int steps = level - 1;
        currentPiecesToLevel = basePiecesToLevel + steps * piecesIncreaseRate;
        currentGoldToLevel = baseGoldToLevel + steps * goldIncreaseRate;
        currentProjectile = baseProjectile + steps * projectileIncreaseRate;
        currentRecoverHp = baseRecoverHp + steps * recoverHpIncreaseRate;
        currentRecoverMana = baseRecoverMana + steps * recoverManaIncreaseRate;
        currentManaRecForBoss = baseManaRecForBoss + steps * manaRecForBossIncreaseRate;
        currentManaRegen = baseManaRegen + steps * manaRegenIncreaseRate;
    }
}
