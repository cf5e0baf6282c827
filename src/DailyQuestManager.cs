/*
 * Holds the pools of daily quest definitions and rolls a new set of active quests into the shared
 * save data. SetupNewQuest picks one random quest from each of the seven pools and records a save
 * entry for each with count 0 and unclaimed. It then stamps the refresh date from the server clock
 * and writes the save file. DailyQuest is the definition and ActiveQuestSaveData is the per-quest
 * progress record, linked by id; the Get methods look definitions up by that id. The manager is a
 * singleton that must pass Start, which caches the save data and server time, before any quests
 * are set up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quest definition filled in through its serialized fields. currentCount has no SerializeField, so
/// it is runtime-only and starts at 0. The constructor leaves pointsGiven at its default of 0.
/// </summary>
[System.Serializable]
public class DailyQuest
{
    [SerializeField]
    private string name = default;
    [SerializeField]
    private string description = default;
    [SerializeField]
    private string id = default;
    [SerializeField]
    private int totalCount = default;
    [SerializeField]
    private int pointsGiven = default;
    private int currentCount;

    public DailyQuest(string _id, string _name, string _desc, int _count)
    {
        id = _id;
        name = _name;
        description = _desc;
        totalCount = _count;
        currentCount = 0;
    }

    /// <summary>
    /// Clamps progress at totalCount: with totalCount 3, calls past the third leave currentCount at
    /// 3.
    /// </summary>
    public void IncreaseCount()
    {
        if (currentCount < totalCount)
        {
            currentCount++;
        }
    }

    public int GetTotalCount()
    {
        return totalCount;
    }

    public string GetName()
    {
        return name;
    }

    public string GetDescription()
    {
        return description;
    }

    public string GetId()
    {
        return id;
    }

    public int GetPoints()
    {
        return pointsGiven;
    }

    /// <summary>
    /// Unlike IncreaseCount this does not clamp, so a value above totalCount or below 0 is stored
    /// as given.
    /// </summary>
    public void SetCurrentCount(int _count)
    {
        currentCount = _count;
    }
}

/// <summary>
/// Per-quest save record kept in SaveData.activeQuestSaveDatas and matched back to a definition by
/// id; pointsClaimed is the flag DailyQuestButton.ClaimPoints sets.
/// </summary>
[System.Serializable]
public class ActiveQuestSaveData
{
    public string id;
    public int currentCount;
    public bool pointsClaimed;

    public ActiveQuestSaveData(string _id, int _count, bool _pointsClaimed)
    {
        id = _id;
        currentCount = _count;
        pointsClaimed = _pointsClaimed;
    }
}


public class DailyQuestManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first manager to wake and read-only from outside.
    /// </summary>
    public static DailyQuestManager instance { get; private set; }

    private DateTimeData lastRefreshedDate;
    private ServerTimeGetter serverTime;

    /// <summary>
    /// Cached in Start from SaveDataManager. The Add methods and SetupNewQuest use it, so they must
    /// not run before Start.
    /// </summary>
    private SaveData saveData;
    private List<DailyQuest> activeQuests = new List<DailyQuest>();
    private List<ActiveQuestSaveData> activeQuestSaveDatas = new List<ActiveQuestSaveData>();

    ///////////////////////////////////////////////////////////////////////////////////////////////////////
    /// DAILY QUEST CONTAINERS ////////////////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////ID'S SHOULD BE UNIQUE///////////////////////////////// 
    public DailyQuest[] dailyQuests_KillMinions;
    public DailyQuest[] dailyQuests_SummonMinions;
    public DailyQuest[] dailyQuests_KillBosses;
    public DailyQuest[] dailyQuests_ClearStages;
    public DailyQuest[] dailyQuests_CollectGold;
    public DailyQuest[] dailyQuests_LevelMinion;
    public DailyQuest[] dailyQuests_LevelSummoner;



    private void Awake()
    {
        InitialiseSingleton();
    }

    private void Start()
    {
        // Both singletons must already exist here. Unity runs every scene object's Awake before
        // any Start, so reading them in Start lets their own Awake calls set them first.
        saveData = SaveDataManager.singleton.saveData;
        serverTime = ServerTimeGetter.singleton;    
    }

    private void InitialiseSingleton()
    {
        if (instance == null)
        {
            instance = this;
            // DontDestroyOnLoad only works on root objects, so a manager nested under a parent
            // lives only as long as its scene.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject); //destroys duplicate copies
        }
    }

    private void AddRandomKillMinionQuest()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length - 1.
        // An empty pool gives Range(0, 0), which returns 0, and indexing the empty array then
        // throws.
        int randomQuest = Random.Range(0, dailyQuests_KillMinions.Length);
        activeQuests.Add(dailyQuests_KillMinions[randomQuest]);
        // The same object goes into both the local list and the save list, so later changes to it
        // show in both.
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_KillMinions[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }
    private void AddRandomSummonMinionQuest()
    {
        int randomQuest = Random.Range(0, dailyQuests_SummonMinions.Length);
        activeQuests.Add(dailyQuests_SummonMinions[randomQuest]);
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_SummonMinions[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }
    private void AddRandomKillBossQuest()
    {
        int randomQuest = Random.Range(0, dailyQuests_KillBosses.Length);
        activeQuests.Add(dailyQuests_KillBosses[randomQuest]);
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_KillBosses[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }
    private void AddRandomClearStageQuest()
    {
        int randomQuest = Random.Range(0, dailyQuests_ClearStages.Length);
        activeQuests.Add(dailyQuests_ClearStages[randomQuest]);
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_ClearStages[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }
    private void AddRandomCollectGoldQuest()
    {
        int randomQuest = Random.Range(0, dailyQuests_CollectGold.Length);
        activeQuests.Add(dailyQuests_CollectGold[randomQuest]);
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_CollectGold[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }
    private void AddRandomLevelMinionQuest()
    {
        int randomQuest = Random.Range(0, dailyQuests_LevelMinion.Length);
        activeQuests.Add(dailyQuests_LevelMinion[randomQuest]);
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_LevelMinion[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }
    private void AddRandomLevelSummonerQuest()
    {
        int randomQuest = Random.Range(0, dailyQuests_LevelSummoner.Length);
        activeQuests.Add(dailyQuests_LevelSummoner[randomQuest]);
        ActiveQuestSaveData activeQuestSaveData = new ActiveQuestSaveData(dailyQuests_LevelSummoner[randomQuest].GetId(), 0, false);
        activeQuestSaveDatas.Add(activeQuestSaveData);
        saveData.activeQuestSaveDatas.Add(activeQuestSaveData);
    }


    private void SetupQuestFromSaveData()
    {
        // Copies the list but not its entries, so both lists hold the same ActiveQuestSaveData
        // objects.
        activeQuestSaveDatas = new List<ActiveQuestSaveData>(saveData.activeQuestSaveDatas);
    }

    /// <summary>
    /// The order of the seven Add calls fixes the order of the saved entries after the clear: index
    /// 0 is the kill-minion quest, 1 summon-minion, and so on up to 6 for level-summoner.
    /// </summary>
    public void SetupNewQuest()
    {
        // Clears only the saved list; activeQuests and the local activeQuestSaveDatas are appended
        // to without being cleared.
        saveData.activeQuestSaveDatas.Clear();

        AddRandomKillMinionQuest();
        AddRandomSummonMinionQuest();
        AddRandomKillBossQuest();
        AddRandomClearStageQuest();
        AddRandomCollectGoldQuest();
        AddRandomLevelMinionQuest();
        AddRandomLevelSummonerQuest();

        // The refresh time comes from the server clock rather than the device. It is stamped
        // before SaveFile so the new quests and their date are written together.
        saveData.lastRefreshedDate.FromSystemTime(serverTime.GetCurrentDateTime());
        SaveDataManager.singleton.SaveFile();
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////
    /// GET QUEST METHODS /////////////////////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////ID'S SHOULD BE UNIQUE///////////////////////////////// 
    public DailyQuest GetKillMinionQuest(string _id)
    {
        // Linear search that returns the first quest whose id matches, so with duplicate ids the
        // later ones are never found. With no match it logs an error and returns null, and callers
        // must handle that. The other Get methods follow the same pattern, each over its own pool.
        for (int i = 0; i < dailyQuests_KillMinions.Length; i++)
        {
            if (dailyQuests_KillMinions[i].GetId() == _id)
            {
                return dailyQuests_KillMinions[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
    public DailyQuest GetSummonMinionQuest(string _id)
    {
        for (int i = 0; i < dailyQuests_SummonMinions.Length; i++)
        {
            if (dailyQuests_SummonMinions[i].GetId() == _id)
            {
                return dailyQuests_SummonMinions[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
    public DailyQuest GetClearStageQuest(string _id)
    {
        for (int i = 0; i < dailyQuests_ClearStages.Length; i++)
        {
            if (dailyQuests_ClearStages[i].GetId() == _id)
            {
                return dailyQuests_ClearStages[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
    public DailyQuest GetCollectGoldQuest(string _id)
    {
        for (int i = 0; i < dailyQuests_CollectGold.Length; i++)
        {
            if (dailyQuests_CollectGold[i].GetId() == _id)
            {
                return dailyQuests_CollectGold[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
    public DailyQuest GetLevelMinionQuest(string _id)
    {
        for (int i = 0; i < dailyQuests_LevelMinion.Length; i++)
        {
            if (dailyQuests_LevelMinion[i].GetId() == _id)
            {
                return dailyQuests_LevelMinion[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
    public DailyQuest GetLevelSummonerQuest(string _id)
    {
        for (int i = 0; i < dailyQuests_LevelSummoner.Length; i++)
        {
            if (dailyQuests_LevelSummoner[i].GetId() == _id)
            {
                return dailyQuests_LevelSummoner[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
    public DailyQuest GetKillBossQuest(string _id)
    {
        for (int i = 0; i < dailyQuests_KillBosses.Length; i++)
        {
            if (dailyQuests_KillBosses[i].GetId() == _id)
            {
                return dailyQuests_KillBosses[i];
            }
        }
        Debug.LogError("Quest with id '" + _id + "' is not found.");
        return null;
    }
}
