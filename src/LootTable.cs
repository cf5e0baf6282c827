using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The classic loot tables: per world the summoner, minion and enhancement cards, the gold and soul
/// entries, and per stage and difficulty the bonus weights a won battle adds. A method taking
/// _worldCount draws from the first _worldCount worlds; the GetW* ones from world _world only.
/// </summary>
public class LootTable : MonoBehaviour
{
    public static LootTable singleton;

    public Loot gold;
    public Loot soul;
    public WorldLoot[] worldList;
    public WorldBonusLoot[] worldBonusList;

    private void Awake()
    {
        singleton = this;
    }

    /// <summary>
    /// A copy of one card of the first _worldCount worlds, drawn by dropWeight: weights 5, 3 and 2
    /// give the entries 50%, 30% and 20%. Null when no entry has weight.
    /// </summary>
    public Loot DropRandomLoot(int _worldCount)
    {
        List<Loot> list = GetLootList(_worldCount);
        int totalWeight = 0;
        for (int i = 0; i < list.Count; i++)
        {
            totalWeight += list[i].dropWeight;
        }

        int randomNum = Random.Range(0, totalWeight);
        for (int i = 0; i < list.Count; i++)
        {
            randomNum -= list[i].dropWeight;
            if (randomNum < 0)
            {
                return new Loot(list[i]);
            }
        }
        return null;
    }

    public List<Loot> GetLootList(int _worldCount)
    {
        List<Loot> list = GetSLootList(_worldCount);
        list.AddRange(GetMLootList(_worldCount));
        list.AddRange(GetELootList(_worldCount));
        return list;
    }

    public List<Loot> GetSLootList(int _worldCount)
    {
        List<Loot> list = new List<Loot>();
        for (int i = 0; i < _worldCount && i < worldList.Length; i++)
        {
            list.AddRange(worldList[i].summonerCardLoot);
        }
        return list;
    }

    public List<Loot> GetMLootList(int _worldCount)
    {
        List<Loot> list = new List<Loot>();
        for (int i = 0; i < _worldCount && i < worldList.Length; i++)
        {
            list.AddRange(worldList[i].minionCardLoot);
        }
        return list;
    }

    public List<Loot> GetELootList(int _worldCount)
    {
        List<Loot> list = new List<Loot>();
        for (int i = 0; i < _worldCount && i < worldList.Length; i++)
        {
            list.AddRange(worldList[i].enhancementCardLoot);
        }
        return list;
    }

    public List<Loot> GetWSLootList(int _world)
    {
        return new List<Loot>(worldList[_world].summonerCardLoot);
    }

    public List<Loot> GetWMLootList(int _world)
    {
        return new List<Loot>(worldList[_world].minionCardLoot);
    }

    public List<Loot> GetWELootList(int _world)
    {
        return new List<Loot>(worldList[_world].enhancementCardLoot);
    }
}

[System.Serializable]
public class WorldLoot
{
    public Loot[] summonerCardLoot;
    public Loot[] minionCardLoot;
    public Loot[] enhancementCardLoot;
}

[System.Serializable]
public class WorldBonusLoot
{
    public StageBonusLoot[] stageLootList;
}

/// <summary>
/// The bonus entries a won stage adds to its world's drop weights, one list per difficulty.
/// </summary>
[System.Serializable]
public class StageBonusLoot
{
    public BonusLootInfo[] easyLoot;
    public BonusLootInfo[] normalLoot;
    public BonusLootInfo[] hardLoot;
}

/// <summary>
/// index points into the world's list of that type; gold and soul also get bonusAmount.
/// </summary>
[System.Serializable]
public class BonusLootInfo
{
    public Loot.LootType type;
    public int index;
    public int bonusDropWeight;
    public int bonusAmount;
}
