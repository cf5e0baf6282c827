using UnityEngine;

/// <summary>
/// One entry of the classic loot tables: what it gives, how many and how likely it is drawn. The ids
/// index SummonerManager.summonerList, that summoner's minion array and
/// EquippedEnhancementHolder.enhancements.
/// </summary>
[System.Serializable]
public class Loot
{
    public enum LootType { Gold, Soul, summonerCard, MinionCard, EnhancementCard }

    public string name;
    public LootType type;
    public int amount;
    public int dropWeight;
    public int summonerID;
    public int minionID;
    public int enhancementID;
    public Sprite lootSprite;
    public bool isNew;

    public Loot()
    {
    }

    public Loot(Loot _other)
    {
        name = _other.name;
        type = _other.type;
        amount = _other.amount;
        dropWeight = _other.dropWeight;
        summonerID = _other.summonerID;
        minionID = _other.minionID;
        enhancementID = _other.enhancementID;
        lootSprite = _other.lootSprite;
        isNew = _other.isNew;
    }
}
