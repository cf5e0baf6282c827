using UnityEngine;

/// <summary>
/// One of a summoner's three minions. Each upgrade costs currentUnlockCost pieces and
/// currentUnlockSoul soul, raises the level (up to SummonerManager.minionMaxLevel) and adds each
/// IncreaseRate to its stat and cost; GetIncrease* preview that gain.
/// </summary>
[System.Serializable]
public class Minion
{
    public string name;
    public string description;
    public Sprite icon;
    public MinionBehaviour minionPrefab;

    public bool unlocked;
    public int level = 1;
    public int totalPieces;

    public int baseUnlockCost;
    public int unlockCostIncreaseRate;
    public int baseUnlockSoul;
    public int unlockSoulIncreaseRate;

    public float duration;
    public float baseManaCost;
    public float manaCostIncreaseRate;
    public float baseHP;
    public float HPIncreaseRate;
    public float baseAttack;
    public float attackIncreaseRate;
    public float baseLifeTime;
    public float lifeTimeIncreaseRate;
    public float currentAttackSpeed;
    public float currentSpeed;

    public int currentUnlockCost { get; private set; }
    public int currentUnlockSoul { get; private set; }
    public float currentManaCost { get; private set; }
    public float currentHP { get; private set; }
    public float currentAttack { get; private set; }
    public float currentLifeTime { get; private set; }

    /// <summary>
    /// Back to level 1 with the base stats and costs and no pieces.
    /// </summary>
    public void Initialize()
    {
        level = 1;
        totalPieces = 0;
        currentUnlockCost = baseUnlockCost;
        currentUnlockSoul = baseUnlockSoul;
        currentManaCost = baseManaCost;
        currentHP = baseHP;
        currentAttack = baseAttack;
        currentLifeTime = baseLifeTime;
    }

    /// <summary>
    /// Takes the saved state on top of Initialize.
    /// </summary>
    public void ApplyMinionData(MinionData _data)
    {
        unlocked = _data.unlocked;
        totalPieces = _data.totalPieces;
        SetLevel(_data.level);
    }

    /// <summary>
    /// Only raises the level, without spending anything.
    /// </summary>
    public void SetLevel(int _level)
    {
        while (level < _level)
        {
            LevelUp();
        }
    }

    public void Upgrade()
    {
        if (level >= SummonerManager.singleton.minionMaxLevel || totalPieces < currentUnlockCost
            || SaveDataManager.singleton.saveData.totalSoul < currentUnlockSoul)
            return;

        totalPieces -= currentUnlockCost;
        HomeDisplayUI.Singleton.UpdateSoul(-currentUnlockSoul);
        LevelUp();
    }

    void LevelUp()
    {
        level++;
        currentUnlockCost += unlockCostIncreaseRate;
        currentUnlockSoul += unlockSoulIncreaseRate;
        currentManaCost += manaCostIncreaseRate;
        currentHP += HPIncreaseRate;
        currentAttack += attackIncreaseRate;
        currentLifeTime += lifeTimeIncreaseRate;
    }

    public float GetTotalHP() { return currentHP; }
    public float GetTotalAttack() { return currentAttack; }
    public float GetTotalAttackSpeed() { return currentAttackSpeed; }
    public float GetTotalLifeTime() { return currentLifeTime; }
    public float GetTotalSpeed() { return currentSpeed; }
    public float GetIncreaseHP() { return HPIncreaseRate; }
    public float GetIncreaseAttack() { return attackIncreaseRate; }
    public float GetIncreaseLifeTime() { return lifeTimeIncreaseRate; }
    public float GetIncreaseMana() { return manaCostIncreaseRate; }
}
