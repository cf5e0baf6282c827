/*
 * Holds the player's saved progress as plain serializable data classes: currencies, summoners,
 * inventory, enhancements, per-stage world-map flags and stars, quest state and timestamps. The
 * SaveData constructor builds a new-game state by creating every nested record and the
 * fixed-length arrays, each stage region using its own array size. UnlockAllStageProgression
 * overwrites the map state so that every stage is finished. The two achievement methods advance
 * counters and report milestones through TSGameServiceManager.singleton. DateTimeData stores a
 * moment as six integers so it can be serialized with the rest, and converts to and from
 * System.DateTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[System.Serializable]
public class SaveData
{
	/// <summary>
	/// Starts at 1 and is only raised by CheckSummonerUnlockedAchievement, which increments it
	/// before checking milestones.
	/// </summary>
	public int summonerUnlocked = 1;

	public string playerName;
    public string playerId;

    public int totalGold;
	public int totalSoul;
    public int totalDiamond;
    public int[] eventCurrency;

    public bool firstTime;
	public int minionUpgradeCount;

	public SummonerData[] summonerData;

	public List<InventoryItem> itemInventory;
	public EnhancementEquippedData[] summonerEquippedEnhancement;
	public EnhancementData[] enhancementData;

	//WORLD MAP
	public bool[] throneUnlocked = new bool[6];
    public bool[] worldUnlocked = new bool[5];
	public bool[] worldBossDefeated = new bool[5];
	/// <summary>
	/// The underworld arrays run in parallel, one entry per stage 0..6. The loops below use
	/// underworldStageCompleted.Length to index all of them, so a shorter sibling array would throw
	/// IndexOutOfRangeException.
	/// </summary>
	public bool[] underworldStageCompleted = new bool[7];
	public bool[] underworldStagePerfectScore = new bool[7];
	public bool[] underworldStageIsNext = new bool[7];
	public bool[] underworldStageMediumUnlocked = new bool[7];
	public bool[] underworldStageHardUnlocked = new bool[7];
	public int[] underworldStageStarEasy = new int[7];
	public int[] underworldStageStarNormal = new int[7];
	public int[] underworldStageStarHard = new int[7];

    /// <summary>
    /// These arrays hold nine entries each, one per hellfire stage, and must keep the same length
    /// because one loop counter indexes all of them.
    /// </summary>
    public bool[] hellfireStageCompleted = new bool[9];
    public bool[] hellfireStagePerfectScore = new bool[9];
    public bool[] hellfireStageIsNext = new bool[9];
    public bool[] hellfireStageMediumUnlocked = new bool[9];
    public bool[] hellfireStageHardUnlocked = new bool[9];
    public int[] hellfireStageStarEasy = new int[9];
    public int[] hellfireStageStarNormal = new int[9];
    public int[] hellfireStageStarHard = new int[9];

    /// <summary>
    /// These arrays hold eight entries each, one per earth stage, and likewise share one loop
    /// length.
    /// </summary>
    public bool[] earthStageCompleted = new bool[8];
    public bool[] earthStagePerfectScore = new bool[8];
    public bool[] earthStageIsNext = new bool[8];
    public bool[] earthStageMediumUnlocked = new bool[8];
    public bool[] earthStageHardUnlocked = new bool[8];
    public int[] earthStageStarEasy = new int[8];
    public int[] earthStageStarNormal = new int[8];
    public int[] earthStageStarHard = new int[8];

    public int[] currentWorldEnergies;
	public int[] currentWorldEnergyTimers;

	public int[] currentEventEnergies;
	public int[] currentEventEnergyTimers;

	public int selectedSummonerIndex;
	/// <summary>
	/// The constructor fills both deck slots with 999.
	/// </summary>
	public int[] selectedSubSummonerIndex; //deck slot 2
	public bool[] subSummonerInOffenseMode;

	//QUEST CONFIG
	public List<ActiveQuestSaveData> activeQuestSaveDatas;
    /// <summary>
    /// A new save holds the parameterless DateTimeData value, 0001-01-01 00:00:00, not the current
    /// time.
    /// </summary>
    public DateTimeData lastRefreshedDate;
    public int pointsAccumulated;
    public bool chest1Claimed;
    public bool chest2Claimed;

	public int selectedArenaSummonerIndex;

	//Reset Game Stuff
	public bool firstTimeCompleteAll = true;

	public DateTimeData chestRewardTime;
	public DateTimeData chestVideoReadyTime;
	public DateTimeData saveTime;

	public int datefinder; //DEBUG PURPOSE

	public int worldChosen;
	public int throneChosen;
	public bool allEasyPerfect;

    /// <summary>
    /// Builds the state for a brand-new player. Arrays are filled here rather than left null, so
    /// other code can index them right after construction.
    /// </summary>
    public SaveData()
    {
        playerName = "Dummy";
        playerId = "Null";

        totalGold = 0;
        totalSoul = 0;
        totalDiamond = 0;

        eventCurrency = new int[10];

		firstTime = true;
		minionUpgradeCount = 0;
		summonerUnlocked = 1;

        // Enumerable.Repeat(5, 5) yields {5, 5, 5, 5, 5}: five entries, each starting at 5.
        currentWorldEnergies = Enumerable.Repeat(5, 5).ToArray();
        currentWorldEnergyTimers = Enumerable.Repeat(300, 5).ToArray();

        currentEventEnergies = Enumerable.Repeat(5, 5).ToArray();
        // 4323 * 4 = 17292, stored in each of the five timer entries.
        currentEventEnergyTimers = Enumerable.Repeat(4323 * 4, 5).ToArray();

        activeQuestSaveDatas = new List<ActiveQuestSaveData>();

		lastRefreshedDate = new DateTimeData();
		pointsAccumulated = 0;
        chest1Claimed = false;
        chest2Claimed = false;

        // Holds 26 summoner records. Each goes through the parameterless SummonerData constructor,
        // so its first minion and first skill start unlocked.
        summonerData = new SummonerData[26];
		for (int i = 0; i < summonerData.Length; i ++)
		{
			summonerData[i] = new SummonerData();
		}

		// Both slot ids are set to -1 explicitly because new int fields would otherwise default to
		// 0.
		summonerEquippedEnhancement = new EnhancementEquippedData[26];
		for (int i = 0; i < summonerEquippedEnhancement.Length; i ++)
		{
			summonerEquippedEnhancement[i] = new EnhancementEquippedData();
			summonerEquippedEnhancement[i].slot1EnhancementId = -1;
			summonerEquippedEnhancement[i].slot2EnhancementId = -1;
		}

		enhancementData = new EnhancementData[5];
		for (int i = 0; i < enhancementData.Length; i ++)
		{
			enhancementData[i] = new EnhancementData();
		}

		itemInventory = new List<InventoryItem>();

        selectedSummonerIndex = 0;
        selectedSubSummonerIndex = new int[] { 999, 999 };
        subSummonerInOffenseMode = new bool[] { true, false };
        selectedArenaSummonerIndex = -1;

	    // These three times are taken in UTC. DateTimeData keeps only whole seconds and drops
	    // DateTimeKind.
	    chestRewardTime = new DateTimeData(DateTime.Now.ToUniversalTime());
	    chestVideoReadyTime = new DateTimeData(DateTime.Now.ToUniversalTime());
	    saveTime = new DateTimeData(DateTime.Now.ToUniversalTime());

		throneChosen = 0;
		worldChosen = 0;
		firstTimeCompleteAll = true;
		allEasyPerfect = false;

		//WORLD MAP
		worldUnlocked[0] = true;

		underworldStageCompleted[0] = false;
		underworldStageIsNext[0]    = true;
		underworldStageMediumUnlocked[0]    =  false;
		underworldStageHardUnlocked[0]    =  false;

		// Starts at 1 so that the world 0 unlock above is kept.
		for (int countX = 1; countX < worldUnlocked.Length; countX ++)	
		{
			worldUnlocked[countX]  = false;
		}

		for (int countX = 1; countX < throneUnlocked.Length; countX++)
		{
			throneUnlocked[countX] = false;
		}

		// Starts at 1 so that stage 0 keeps IsNext = true. Stage 0's star counts rely on the array
		// default of 0.
		for (int countX = 1; countX < underworldStageCompleted.Length; countX ++)
		{
			underworldStageCompleted[countX] = false;
			underworldStageIsNext[countX] = false;
			underworldStageMediumUnlocked[countX] = false;
			underworldStageHardUnlocked[countX] = false;
			underworldStageStarEasy[countX] = 0;
			underworldStageStarNormal[countX] = 0;
			underworldStageStarHard[countX] = 0;
		}

        // The hellfire and earth loops start at 0, so no stage in those regions is marked next on
        // a new game.
        for (int countX = 0; countX < hellfireStageCompleted.Length; countX++)
        {
            hellfireStageCompleted[countX] = false;
            hellfireStageIsNext[countX] = false;
            hellfireStageMediumUnlocked[countX] = false;
            hellfireStageHardUnlocked[countX] = false;
            hellfireStageStarEasy[countX] = 0;
            hellfireStageStarNormal[countX] = 0;
            hellfireStageStarHard[countX] = 0;
        }

        for (int countX = 0; countX < earthStageCompleted.Length; countX++)
        {
            earthStageCompleted[countX] = false;
            earthStageIsNext[countX] = false;
            earthStageMediumUnlocked[countX] = false;
            earthStageHardUnlocked[countX] = false;
            earthStageStarEasy[countX] = 0;
            earthStageStarNormal[countX] = 0;
            earthStageStarHard[countX] = 0;
        }
    }

	/// <summary>
	/// Marks every world unlocked, thrones 1..5 unlocked and throne 1 chosen. Every stage in all
	/// three regions becomes completed with medium and hard open and one star per difficulty, and
	/// no stage stays marked next. The perfect-score arrays are left alone, so AllEasyStagePerfect
	/// returns the same result as before.
	/// </summary>
	public void UnlockAllStageProgression()
	{
		for (int countX = 0; countX < worldUnlocked.Length; countX ++)	
		{
			worldUnlocked[countX]  = true;
		}

		for (int countX = 1; countX < throneUnlocked.Length; countX++)
		{
			throneUnlocked[countX] = true;
		}

		throneChosen = 1;

		for (int countX = 0; countX < underworldStageCompleted.Length; countX ++)
		{
			underworldStageCompleted[countX] = true;
			underworldStageIsNext[countX] = false;
			underworldStageMediumUnlocked[countX] = true;
			underworldStageHardUnlocked[countX] = true;
			underworldStageStarEasy[countX] = 1;
			underworldStageStarNormal[countX] = 1;
			underworldStageStarHard[countX] = 1;
		}

        for (int countX = 0; countX < hellfireStageCompleted.Length; countX++)
        {
            hellfireStageCompleted[countX] = true;
            hellfireStageIsNext[countX] = false;
            hellfireStageMediumUnlocked[countX] = true;
            hellfireStageHardUnlocked[countX] = true;
            hellfireStageStarEasy[countX] = 1;
            hellfireStageStarNormal[countX] = 1;
            hellfireStageStarHard[countX] = 1;
        }

        for (int countX = 0; countX < earthStageCompleted.Length; countX++)
        {
            earthStageCompleted[countX] = true;
            earthStageIsNext[countX] = false;
            earthStageMediumUnlocked[countX] = true;
            earthStageHardUnlocked[countX] = true;
            earthStageStarEasy[countX] = 1;
            earthStageStarNormal[countX] = 1;
            earthStageStarHard[countX] = 1;
        }
    }

	/// <summary>
	/// Increments first, then the else-if chain reports only the highest tier reached. Going from 4
	/// to 5 reports "Manipulator", and any count from 10 to 14 reports "Influencer". A later call
	/// at or above a threshold reports that tier again.
	/// </summary>
	public void CheckSummonerUnlockedAchievement()
	{
		summonerUnlocked ++ ;

		if(summonerUnlocked >= 15)
		{
			TSGameServiceManager.singleton.UnlockAchievement("Master of Summoners");
		}
		else if(summonerUnlocked >= 10)
		{
			TSGameServiceManager.singleton.UnlockAchievement("Influencer");
		}
		else if(summonerUnlocked >= 5)
		{
			TSGameServiceManager.singleton.UnlockAchievement("Manipulator");
		}
	}

	/// <summary>
	/// The counter stops at 10. Once it is reached, the early return skips both the increment and
	/// the report. Going from 9 to 10 reports "Trainer" exactly once.
	/// </summary>
	public void CheckMinionUpgradeAchievement()
	{
		if(minionUpgradeCount >= 10)
			return;
		
		minionUpgradeCount ++;

		if(minionUpgradeCount >= 10)
		{
			TSGameServiceManager.singleton.UnlockAchievement("Trainer");
		}
	}

	/// <summary>
	/// Returns true only when every perfect-score flag in the underworld, hellfire and earth arrays
	/// is set. It returns false at the first unset flag.
	/// </summary>
	public bool AllEasyStagePerfect()
	{
		for (int countX = 0; countX < underworldStagePerfectScore.Length; countX ++)	
		{
			if(underworldStagePerfectScore[countX] == false)
			{
				return false;
			}
		}

		for (int countX = 0; countX < hellfireStagePerfectScore.Length; countX++)
		{
			if (hellfireStagePerfectScore[countX] == false)
			{
				return false;
			}
		}

		for (int countX = 0; countX < earthStagePerfectScore.Length; countX++)
		{
			if (earthStagePerfectScore[countX] == false)
			{
				return false;
			}
		}

		return true;
	}
}

[System.Serializable]
public class DateTimeData
{
	public int year;
	public int month;
	public int day;
	public int hour;
	public int minute;
	public int second;

	/// <summary>
	/// new DateTime() is DateTime.MinValue, so this constructor yields 0001-01-01 00:00:00.
	/// </summary>
	public DateTimeData()
	{
		DateTime time = new DateTime();
		year = time.Year;
		month = time.Month;
		day = time.Day;
		hour = time.Hour;
		minute = time.Minute;
		second = time.Second;
	}

	public DateTimeData(System.DateTime _time)
	{
		year = _time.Year;
		month = _time.Month;
		day = _time.Day;
		hour = _time.Hour;
		minute = _time.Minute;
		second = _time.Second;
	}

	/// <summary>
	/// Restores the same minimum value that the parameterless constructor sets.
	/// </summary>
	public void Reset()
	{
		DateTime time = new DateTime();
    	year = time.Year;
    	month = time.Month;
    	day = time.Day;
    	hour = time.Hour;
    	minute = time.Minute;
    	second = time.Second;
	}

	/// <summary>
	/// The result has DateTimeKind.Unspecified even if the stored values came from UTC.
	/// Out-of-range fields make the DateTime constructor throw ArgumentOutOfRangeException.
	/// </summary>
	public DateTime ToSystemTime()
	{
		return new DateTime(year,month, day, hour, minute, second);
	}

	public void FromSystemTime(System.DateTime _time)
	{
		year = _time.Year;
		month = _time.Month;
		day = _time.Day;
		hour = _time.Hour;
		minute = _time.Minute;
		second = _time.Second;
	}
}


[System.Serializable]
public class SummonerData
{
	public bool unlocked;
	public int currentLevel = 1;
	public int totalCard;
    public DateTimeData startTime;
    /// <summary>
    /// Each summoner has three minions, four skills and two relic and sub-card slots.
    /// </summary>
    public MinionData[] minionData = new MinionData[3];
	public SummonerSkillData[] skillData = new SummonerSkillData[4];

	public int[] equippedRelicID = new int[2];
	public int[] equippedSubCardID = new int[2];
	public int[] equippedRelicSlot = new int[2];
	public int[] equippedSubCardSlot = new int[2];


	public SummonerData()
	{
		unlocked = false;
		currentLevel = 1;
		totalCard = 0;
		// One loop of four fills the skills. The first three iterations also create the minions,
		// and the first two set the equip ids to 0 and the slots to 255.
		for(int countX = 0; countX < 4; countX ++)
		{
			skillData[countX] = new SummonerSkillData();
			skillData[countX].unlocked = false;
			skillData[countX].level = 0;
			if(countX < 3)
			{
				minionData[countX] = new MinionData();
				minionData[countX].level = 1;
				minionData[countX].unlocked = false;
			}

			if(countX < 2)
			{
				equippedRelicID[countX] = 0;
				equippedSubCardID[countX] = 0;

				equippedRelicSlot[countX] = 255;
				equippedSubCardSlot[countX] = 255;
			}

		}
		// After the loop, only minion 0 and skill 0 are unlocked, both at level 1.
		minionData[0].level = 1;
		minionData[0].unlocked = true;
		skillData[0].level = 1;
		skillData[0].unlocked = true;
        startTime = new DateTimeData(System.DateTime.Now.ToUniversalTime());
    }

	/// <summary>
	/// Only the field initializers run here, so the minionData and skillData elements stay null and
	/// startTime is null. _totalExp is stored in totalCard.
	/// </summary>
	public SummonerData(int _currentLevel, int _totalExp)
	{
		unlocked = false;
		currentLevel = _currentLevel;
		totalCard = _totalExp;
	}
}

[System.Serializable]
public class SummonerSkillData
{
	public bool unlocked;
	public int level;
}

[System.Serializable]
public class MinionData
{
	public bool unlocked;
	public int level;
	public int totalPieces;
}
	

[System.Serializable]
public class InventoryItem
{
	public int itemType;    // Type = 1 Relic, Type = 2 Card
	public int itemID;
	public bool equiped;
	public int inventorySlot;

	public int equipedSummonerSlot;
	/// <summary>
	/// Both constructors also set 255, so every new item starts with this value.
	/// </summary>
	public int equipedSummonerID = 255;

	public InventoryItem()
	{
		itemType = 0;
		itemID = 0;
		equiped = false;
		inventorySlot = 0;
		equipedSummonerID = 255;
		equipedSummonerSlot = 0;
	}

	public InventoryItem(int _itemType, int _itemID)
	{
		itemType = _itemType;
		itemID = _itemID;
		equiped = false;
		inventorySlot = 0;
		equipedSummonerID = 255;
		equipedSummonerSlot = 0;
	}
}

[System.Serializable]
public class LootItem : InventoryItem
{
	public int weight;
}

[System.Serializable]
public class SimpleItem
{
	public int itemType;
	public int itemID;
}

[System.Serializable]
public class PreSpawnMinion
{
	public string name;
	public GameObject prefab;
}

/// <summary>
/// The two enhancement slots of one summoner; -1 is an empty slot.
/// </summary>
[System.Serializable]
public class EnhancementEquippedData
{
	public int slot1EnhancementId;
	public int slot2EnhancementId;
}

[System.Serializable]
public class EnhancementData
{
	/// <summary>
	/// Enhancements start at level 0, while minions in SummonerData start at level 1.
	/// </summary>
	public int level;
	public int totalPieces;
	public bool unLocked;

	public EnhancementData()
	{
		level = 0;
		totalPieces = 0;
		unLocked = false;
	}
}
