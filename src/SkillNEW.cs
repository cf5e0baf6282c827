/*
 * Holds a skill's shared data and routes level changes to the one attribute component that matches
 * skillType. LevelUp is the paid path: CanLevelUp checks summoner level, gold and max level, then
 * the gold is spent, the level and next upgrade cost rise, the component's LevelUp runs and the
 * skill UI refreshes. ForceLevelUp repeats the level and cost steps without checks, spending or
 * UI. ResetLevelForBoss returns the level to zero and hides the object.
 */
using UnityEngine;

public class SkillNEW : MonoBehaviour
{
    public string skillName;
    public string description;
    public Sprite icon;

    public int level;
    public int upgradeCost;
    public int costIncrement;
    public float costMultiplier;
    public int minimumLevelToUnlock;
    public bool unlocked;

    public SkillType skillType;

    public int maxLevel {  get; private set; }
    public int currentUpgradeCost { get; private set; }

    public SkillPassive passiveAttributes { get; private set; }
    public SkillProjectileNEW projectileAttributes { get; private set; }
    public SkillBuff buffAttributes { get; private set; }
    public SkillDirectTarget directTargetAttributes { get; private set; }
    public SkillSpawnMinion spawnMinionAttributes { get; private set; }

    private SaveDataManager saveDataManager;

    /// <summary>
    /// Only the component matching skillType is looked up and the other attribute properties stay
    /// null, so the object must carry that component. maxLevel comes from SummonerManager, which
    /// must be ready when this Awake runs.
    /// </summary>
    private void Awake()
    {
        if (skillType == SkillType.Passive)
        {
            passiveAttributes = GetComponent<SkillPassive>();
        } else if (skillType == SkillType.Projectile)
        {
            projectileAttributes = GetComponent<SkillProjectileNEW>();
        }
        else if (skillType == SkillType.Buff)
        {
            buffAttributes = GetComponent<SkillBuff>();
        }
        else if (skillType == SkillType.Direct)
        {
            directTargetAttributes = GetComponent<SkillDirectTarget>();
        }
        else if (skillType == SkillType.SpawnMinion)
        {
            spawnMinionAttributes = GetComponent<SkillSpawnMinion>();
        }

        currentUpgradeCost = upgradeCost;
        saveDataManager = SaveDataManager.singleton;

        maxLevel = SummonerManager.singleton.skillMaxLevel;
    }

    public void ResetLevelForBoss()
    {
        // Passive skills only get their level zeroed; no SkillPassive reset runs, and
        // currentUpgradeCost and unlocked are left as they are.
        level = 0;

        if (skillType == SkillType.Projectile)
        {
            projectileAttributes.ResetLevel();
        }
        else if (skillType == SkillType.Buff)
        {
            buffAttributes.ResetLevel();
        }
        else if (skillType == SkillType.Direct)
        {
            directTargetAttributes.ResetLevel();
        }
        else if (skillType == SkillType.SpawnMinion)
        {
            spawnMinionAttributes.ResetLevel();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// _repeat is a count of levels added, not a target level.
    /// </summary>
    public void ForceLevelUp(int _repeat)
    {
        for (int i = 0; i < _repeat; i++)
        {
            if (level == 0)
            {
                unlocked = true;
            }

            level += 1;
            // currentUpgradeCost is the price of the next level. With upgradeCost 100,
            // costIncrement 50 and costMultiplier 1.5, the first level adds 0 and stays at 100,
            // the second adds (int)(1 * 50 * 1.5) = 75 for 175, and the third adds 150 for 325.
            currentUpgradeCost = currentUpgradeCost + (int)((level - 1) * costIncrement * costMultiplier);

            //level up add method for each of attribute in here
            if (skillType == SkillType.Passive)
            {
                passiveAttributes.LevelUp();
            }
            else if (skillType == SkillType.Projectile)
            {
                projectileAttributes.LevelUp();
            }
            else if (skillType == SkillType.Buff)
            {
                buffAttributes.LevelUp();
            }
            else if (skillType == SkillType.Direct)
            {
                directTargetAttributes.LevelUp();
            }
            else if (skillType == SkillType.SpawnMinion)
            {
                spawnMinionAttributes.LevelUp();
            }
        }
    }

    public bool CanLevelUp()
    {
        // The summoner level comes from MenuUiManager's currently viewed summoner.
        if(MenuUiManager.singleton.GetCurrentlyViewedSummoner().GetCurrentLevel() < minimumLevelToUnlock)
        {
            return false;
        }

        // Gold equal to the cost is enough.
        if(saveDataManager.saveData.totalGold < currentUpgradeCost)
        {
            return false;
        }

        if (level == maxLevel)
        {
            return false;
        }

        return true;
    }

    public bool IsLevelMax()
    {
        return level >= maxLevel;
    }

    public void LevelUp()
    {
        if(!CanLevelUp())
            return;

        // Gold is charged at the current cost before the level and cost rise, so the player pays
        // the price shown for this level.
        HomeDisplayUI.Singleton.UpdateGold(-currentUpgradeCost);

        if (level == 0)
        {
            unlocked = true;
        }

        level += 1;
        currentUpgradeCost = currentUpgradeCost + (int)((level - 1) * costIncrement * costMultiplier);

        //level up add method for each of attribute in here
        if (skillType == SkillType.Passive)
        {
            passiveAttributes.LevelUp();
        }
        else if (skillType == SkillType.Projectile)
        {
            projectileAttributes.LevelUp();
        }
        else if (skillType == SkillType.Buff)
        {
            buffAttributes.LevelUp();
        }
        else if (skillType == SkillType.Direct)
        {
            directTargetAttributes.LevelUp();
        }
        else if (skillType == SkillType.SpawnMinion)
        {
            spawnMinionAttributes.LevelUp();
        }

        SkillUiManager.instance.UpdateSkillAfterUpgrade();
    }
}

/// <summary>
/// Unity stores enum fields by their integer value, so reordering or inserting members changes what
/// existing serialized skills mean.
/// </summary>
public enum SkillType
{
    Projectile,
    Buff,
    Direct,
    SpawnMinion,
    Passive
}
