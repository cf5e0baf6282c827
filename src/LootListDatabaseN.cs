/*
 * Loads every loot list from a JSON text resource when the object wakes and keeps one shared
 * instance alive across scene loads. During the async initialisation step, each list gets the
 * summoner and minion id arrays configured in the inspector for its world number. Callers look
 * lists up by id, store and read the loot list for the current stage, or build a one-entry custom
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootListDatabaseN : SceneCoreObject
{
    /// <summary>
    /// Replaced in Awake by whatever the JSON resource holds, so inspector values for this field do
    /// not survive.
    /// </summary>
    public LootListN[] lootLists;
    /// <summary>
    /// Null until SetCurrentStageLootList is called; this class never sets it by itself.
    /// </summary>
    LootListN currentStageLootList;
    /// <summary>
    /// The arrays are assigned to loot lists by reference, so every list of the same world shares
    /// one array, and editing it changes them all.
    /// </summary>
    [Header("World Summoner Loots")]
    public string[] world1SummonerLootIds;
    public string[] world2SummonerLootIds;
    public string[] world3SummonerLootIds;
    public string[] world4SummonerLootIds;
    public string[] world5SummonerLootIds;
    public string[] allSummonerLootIds;
    public string[] emptySummonerLootIds;
    public string[] tutorialSummonerLootIds;

    [Header("World Minion Loots")]
    public string[] world1MinionLootIds;
    public string[] world2MinionLootIds;
    public string[] world3MinionLootIds;
    public string[] world4MinionLootIds;
    public string[] world5MinionLootIds;
    public string[] allMinionLootIds;
    public string[] emptyMinionLootIds;
    public string[] tutorialMinionLootIds;

    public static LootListDatabaseN instance { get; private set; }

    private void Awake()
    {
        if (instance == null) {
            instance = this;
            if (transform.parent == null) {
                DontDestroyOnLoad(gameObject);
            }
        } else if (instance != this) {
            Destroy(gameObject);
        }

        // JsonUtility cannot read a bare top-level array, so the resource text, for example
        // "[{...},{...}]", is wrapped as {"array":[{...},{...}]} to fit GenericClassArray.
        var loadedData = JsonUtility.FromJson<GenericClassArray<LootListN>>("{\"array\":" + Resources.Load<TextAsset>("JsonData/LootList Json").text + "}");
        lootLists = loadedData.array;
    }

    /// <summary>
    /// The world number picks the array pair: 0 is tutorial, 1 to 5 the matching world, 6 all, 7
    /// empty.
    /// </summary>
    protected override IEnumerator InitializeAsyncRoutine()
    {
        foreach (var lootlist in lootLists) {
            switch (lootlist.world) {
                case 0:
                    lootlist.summonerLootIds = tutorialSummonerLootIds;
                    lootlist.minionLootIds = tutorialMinionLootIds;
                    break;
                case 1:
                    lootlist.summonerLootIds = world1SummonerLootIds;
                    lootlist.minionLootIds = world1MinionLootIds;
                    break;
                case 2:
                    lootlist.summonerLootIds = world2SummonerLootIds;
                    lootlist.minionLootIds = world2MinionLootIds;
                    break;
                case 3:
                    lootlist.summonerLootIds = world3SummonerLootIds;
                    lootlist.minionLootIds = world3MinionLootIds;
                    break;
                case 4:
                    lootlist.summonerLootIds = world4SummonerLootIds;
                    lootlist.minionLootIds = world4MinionLootIds;
                    break;
                case 5:
                    lootlist.summonerLootIds = world5SummonerLootIds;
                    lootlist.minionLootIds = world5MinionLootIds;
                    break;
                case 6:
                    lootlist.summonerLootIds = allSummonerLootIds;
                    lootlist.minionLootIds = allMinionLootIds;
                    break;
                case 7:
                    lootlist.summonerLootIds = emptySummonerLootIds;
                    lootlist.minionLootIds = emptyMinionLootIds;
                    break;
                // A world outside 0 to 7 keeps whatever id arrays the JSON supplied.
                default:
                    break;
            }
        }

        InitEnd();
        // All work happens in one frame; the routine never actually waits.
        yield break;
    }

    /// <summary>
    /// Linear search that returns the first list with a matching id, so with duplicate ids the
    /// earlier one wins; an unknown id logs a warning and returns null.
    /// </summary>
    public LootListN GetLootList(string _id)
    {
        foreach (var lootlist in lootLists) {
            if (lootlist.id == _id) {
                return lootlist;
            }
        }

        Debug.LogWarning(string.Format("Loot list : {0} not found.", _id));
        return null;
    }

    public LootListN GetCurrentStageLootList()
    {
        return currentStageLootList;
    }

    public void SetCurrentStageLootList(LootListN _value)
    {
        currentStageLootList = _value;
    }

    public LootListN customLootList;
    /// <summary>
    /// The new list has only one of its two id arrays set; the other stays null, and world, gold
    /// and soul amounts keep their field defaults.
    /// </summary>
    public void SetCustomLootList(string id, bool minion)
    {
        customLootList = new LootListN();
        customLootList.id = "CustomLootList";
        if (minion) {
            customLootList.minionLootIds = new string[1];
            customLootList.minionLootIds[0] = id;
        }
        else {
            customLootList.summonerLootIds = new string[1];
            customLootList.summonerLootIds[0] = id;
        }
    }
}

[System.Serializable]
public class LootListN
{
    public string id;
    /// <summary>
    /// Range matches the eight cases handled in InitializeAsyncRoutine.
    /// </summary>
    [Range(0, 7)]
    public int world = 1;
    public int goldMinAmount;
    public int goldMaxAmount;
    public int soulMinAmount;
    public int soulMaxAmount;
    public string[] summonerLootIds;
    public string[] minionLootIds;
    public BonusSummonerWeight[] bonusSummonerIds;
    public BonusMinionWeight[] bonusMinionIds;
}

[System.Serializable]
public class GenericClassArray<T>
{
    /// <summary>
    /// The field name must stay "array" to match the key that Awake wraps around the JSON.
    /// </summary>
    public T[] array;
}

[System.Serializable]
public class BonusSummonerWeight
{
    public string summonerId;
    public int bonusWeight;
}

[System.Serializable]
public class BonusMinionWeight
{
    public string minionId;
    public int bonusWeight;
}
