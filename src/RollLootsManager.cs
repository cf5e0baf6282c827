/*
 * Rolls battle rewards: gold and soul amounts added straight to the shared save data, and weighted
 * picks of summoner and minion cards. Each card roll rebuilds three parallel lists (id, weight,
 * summoner flag) from a LootListN. It then draws _lootCount times against the running weight total
 * and applies each pick at once, either unlocking a summoner or adding a card piece on the
 * database object. The stacked variant merges repeated picks into one slot. GiveDoubleReward
 * grants again the picks remembered by the last non-stacked roll, so it has to come after that
 * roll.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class RollLootsManager : MonoBehaviour
{
    public static RollLootsManager instance
	{
        get;
        private set;
	}
    /// <summary>
    /// Cached in Start, so gold and soul rolls made before Start has run find it null. SaveDataN is
    /// a class, so changes made through this reference reach the object held by SaveDataManagerN.
    /// </summary>
    private SaveDataN saveData;

    /// <summary>
    /// Sum of every weight added to lootWeights during the current card roll; the random draw
    /// ranges over 0 to totalWeight - 1.
    /// </summary>
    private int totalWeight;
    private int goldLoot;
    private int soulLoot;

    /// <summary>
    /// Parallel lists that share one index per candidate card. They are cleared at the start of
    /// each card roll and keep the last roll's contents afterwards, which GiveDoubleReward relies
    /// on.
    /// </summary>
    List<string> lootIds = new List<string>();
    List<int> lootWeights = new List<int>();
    List<bool> lootIsSummoner = new List<bool>();

    /// <summary>
    /// Result of the last card roll; each call replaces it with a new array of _lootCount elements.
    /// </summary>
    LootN[] loots = new LootN[3];
    /// <summary>
    /// For the stacked roll, maps each result slot to its index in lootIds, with -1 marking a slot
    /// not filled yet.
    /// </summary>
    int[] lootsIndexInLootList = new int[3];
    /// <summary>
    /// Index into lootIds of each of the first three picks of the non-stacked roll, kept for
    /// GiveDoubleReward. With only three entries, picks past the third are not remembered.
    /// </summary>
    int[] indexForDoubleReward = new int[3];
    bool[] isSummonerForDoubleReward = new bool[3];

	/// <summary>
	/// Keeps the first instance and destroys later copies. The object survives scene loads only
	/// when it is a root object, since DontDestroyOnLoad applies to root GameObjects.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;

			if (transform.parent == null)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs after every Awake, so SaveDataManagerN.instance is already assigned by its own Awake
	/// when it is in the loaded scene.
	/// </summary>
	private void Start()
    {
        saveData = SaveDataManagerN.instance.saveData;
    }


    /// <summary>
    /// Random.Range with ints excludes _max, and the cast truncates. For example, min 10, max 20
    /// and multiplier 1.5 can roll 13, and 13 * 1.5 = 19.5 becomes 19, which is added to gold and
    /// returned.
    /// </summary>
    public int RandomiseGoldLoot(int _min, int _max, float _multiplier)
    {
        goldLoot = (int)(Random.Range(_min, _max) * _multiplier);
        saveData.gold += goldLoot;
        return goldLoot;
    }

    /// <summary>
    /// Same rule as the gold roll, credited to soul instead.
    /// </summary>
    public int RandomiseSoulLoot(int _min, int _max, float _multiplier)
    {
        soulLoot = (int)(Random.Range(_min, _max) * _multiplier);
        saveData.soul += soulLoot;
        return soulLoot;
    }

    /// <summary>
    /// Builds the weighted candidate list, then draws _lootCount picks. Duplicates may occur and
    /// each one fills its own slot. Each pick is applied to the database object immediately, so
    /// calling this twice grants rewards twice.
    /// </summary>
    public LootN[] RandomiseSummonerAndMinionLoot(LootListN _lootList, int _lootCount)
    {
        lootIds.Clear();
        lootWeights.Clear();
        lootIsSummoner.Clear();
        totalWeight = 0;
        // Summoner weights come from the rarity read from the summoner database. The id and flag
        // are added before the switch, so the weight list only gains an entry for the rarities
        // listed.
        for (int i = 0; i < _lootList.summonerLootIds.Length; i++)
        {
            lootIds.Add(_lootList.summonerLootIds[i]);
            lootIsSummoner.Add(true);
            switch (SummonerDatabaseN.instance.GetSummonerWithId(_lootList.summonerLootIds[i]).rarity)
            {
                case Rarity.Common:
                    lootWeights.Add(ConstantsN.SUMMONER_COMMON_WEIGHT);
                    totalWeight += ConstantsN.SUMMONER_COMMON_WEIGHT;
                    break;
                case Rarity.Rare:
                    lootWeights.Add(ConstantsN.SUMMONER_RARE_WEIGHT);
                    totalWeight += ConstantsN.SUMMONER_RARE_WEIGHT;
                    break;
                case Rarity.Epic:
                    lootWeights.Add(ConstantsN.SUMMONER_EPIC_WEIGHT);
                    totalWeight += ConstantsN.SUMMONER_EPIC_WEIGHT;
                    break;
                // Unique and Legendary summoners get the lowest fixed weight, 1, against the
                // configured weights of the other rarities.
                case Rarity.Unique:
                    lootWeights.Add(1);
                    totalWeight += 1;
                    break;
                case Rarity.Legendary:
                    lootWeights.Add(1);
                    totalWeight += 1;
                    break;
            }
        }
        for (int i = 0; i < _lootList.minionLootIds.Length; i++)
        {
            lootIds.Add(_lootList.minionLootIds[i]);
            lootIsSummoner.Add(false);
            switch (MinionDatabaseN.instance.GetMinionWithId(_lootList.minionLootIds[i]).rarity)
            {
                case Rarity.Common:
                    lootWeights.Add(ConstantsN.MINION_COMMON_WEIGHT);
                    totalWeight += ConstantsN.MINION_COMMON_WEIGHT;
                    break;
                case Rarity.Rare:
                    lootWeights.Add(ConstantsN.MINION_RARE_WEIGHT);
                    totalWeight += ConstantsN.MINION_RARE_WEIGHT;
                    break;
                case Rarity.Epic:
                    lootWeights.Add(ConstantsN.MINION_EPIC_WEIGHT);
                    totalWeight += ConstantsN.MINION_EPIC_WEIGHT;
                    break;
                // Unique and Legendary minions use a fixed weight of 2, twice the summoner value
                // for those rarities.
                case Rarity.Unique:
                    lootWeights.Add(2);
                    totalWeight += 2;
                    break;
                case Rarity.Legendary:
                    lootWeights.Add(2);
                    totalWeight += 2;
                    break;
            }
        }

        // A bonus id already in the list, matched against summoner and minion ids alike, raises
        // the weight of its first occurrence. An id not yet in the list becomes a new summoner
        // candidate whose whole weight is the bonus.
        for (int i = 0; i < _lootList.bonusSummonerIds.Length; i++)
        {
            if (lootIds.Contains(_lootList.bonusSummonerIds[i].summonerId))
            {
                int index = lootIds.IndexOf(_lootList.bonusSummonerIds[i].summonerId);
                lootWeights[index] += _lootList.bonusSummonerIds[i].bonusWeight;
                totalWeight += _lootList.bonusSummonerIds[i].bonusWeight;
                continue;
            }

            lootIds.Add(_lootList.bonusSummonerIds[i].summonerId);
            lootWeights.Add(_lootList.bonusSummonerIds[i].bonusWeight);
            totalWeight += _lootList.bonusSummonerIds[i].bonusWeight;
            lootIsSummoner.Add(true);
        }

        // Same merge rule for bonus minions. A new id is appended as a minion candidate.
        for (int i = 0; i < _lootList.bonusMinionIds.Length; i++)
        {
            if (lootIds.Contains(_lootList.bonusMinionIds[i].minionId))
            {
                int index = lootIds.IndexOf(_lootList.bonusMinionIds[i].minionId);
                if (lootWeights == null)
                {
                    continue;
                }

                if (lootWeights.Count <= index)
                {
                    continue;
                }
                
                lootWeights[index] += _lootList.bonusMinionIds[i].bonusWeight;
                totalWeight += _lootList.bonusMinionIds[i].bonusWeight;
                continue;
            }

            lootIds.Add(_lootList.bonusMinionIds[i].minionId);
            lootWeights.Add(_lootList.bonusMinionIds[i].bonusWeight);
            totalWeight += _lootList.bonusMinionIds[i].bonusWeight;
            lootIsSummoner.Add(false);
        }

        
        
        // LootN is a struct, so every slot starts as amount 0, null icon and isNew false. A slot
        // keeps these defaults when its draw matches no entry.
        loots = new LootN[_lootCount];
        for (int i = 0; i < _lootCount; i++)
        {
            int w = 0;
            // Roulette pick: walk the cumulative weights and stop at the first total that exceeds
            // the draw. With weights 5, 3, 2 (total 10), draws 0-4 pick entry 0, draws 5-7 pick
            // entry 1 (5 is not above 6, but 8 is), and draws 8-9 pick entry 2.
            int totalWeightCople = Random.Range(0, totalWeight);
            for (int lw = 0; lw < lootWeights.Count; lw++)
            {
                w += lootWeights[lw];
                if (w > totalWeightCople)
                {
                    loots[i].amount = 1;

                    if (indexForDoubleReward.Length > i)
                    {
                        indexForDoubleReward[i] = lw;
                    }
                    
                    if (isSummonerForDoubleReward.Length > i)
                    {
                        isSummonerForDoubleReward[i] = lootIsSummoner[lw];
                    }


                    if (lootIsSummoner.Count > lw)
                    {
                        if (lootIsSummoner[lw])
                        {
                            if (lootIds.Count > lw)
                            {
                                SummonerN summoner = SummonerDatabaseN.instance.GetSummonerWithId(lootIds[lw]);
                                loots[i].icon = summoner.thumb;
                                // Level 0 marks a summoner the player does not own yet. The first
                                // pick unlocks it at level 1 and flags the slot as new, while
                                // later picks add a card piece instead.
                                if (summoner.level == 0)
                                {
                                    summoner.level = 1;
                                    loots[i].isNew = true;
                                }
                                else
                                {

                                    summoner.cardPieceAmount++;
                                    loots[i].isNew = false;
                                }
                            }
                        }
                        else
                        {
                            if (lootIds.Count > lw)
                            {
                                // Minions are never flagged new; every pick adds one card piece.
                                MinionN minion = MinionDatabaseN.instance.GetMinionWithId(lootIds[lw]);
                                minion.cardPieceAmount++;
                                loots[i].icon = minion.thumb;
                                loots[i].isNew = false;
                            }
                        }
                    }
                    
                    
                    // Stops the weight walk so each draw yields exactly one pick.
                    break;
                }
            }
        }

        return loots;
    }
    
    /// <summary>
    /// Same candidate building as the non-stacked roll, but each list in the loot list may be null
    /// and is then skipped. Repeated picks of one candidate are merged into a single slot with a
    /// higher amount. It does not record picks for GiveDoubleReward.
    /// </summary>
    public LootN[] RandomiseSummonerAndMinionLootStacked(LootListN _lootList, int _lootCount)
    {
        lootIds.Clear();
        lootWeights.Clear();
        lootIsSummoner.Clear();
        totalWeight = 0;

        if (_lootList.summonerLootIds != null)
        {
            for (int i = 0; i < _lootList.summonerLootIds.Length; i++)
            {
                lootIds.Add(_lootList.summonerLootIds[i]);
                lootIsSummoner.Add(true);
                switch (SummonerDatabaseN.instance.GetSummonerWithId(_lootList.summonerLootIds[i]).rarity)
                {
                    case Rarity.Common:
                        lootWeights.Add(ConstantsN.SUMMONER_COMMON_WEIGHT);
                        totalWeight += ConstantsN.SUMMONER_COMMON_WEIGHT;
                        break;
                    case Rarity.Rare:
                        lootWeights.Add(ConstantsN.SUMMONER_RARE_WEIGHT);
                        totalWeight += ConstantsN.SUMMONER_RARE_WEIGHT;
                        break;
                    case Rarity.Epic:
                        lootWeights.Add(ConstantsN.SUMMONER_EPIC_WEIGHT);
                        totalWeight += ConstantsN.SUMMONER_EPIC_WEIGHT;
                        break;
                    case Rarity.Unique:
                        lootWeights.Add(1);
                        totalWeight += 1;
                        break;
                    // Here Legendary summoners get weight 1, as in the non-stacked method.
                    case Rarity.Legendary:
                        lootWeights.Add(1);
                        totalWeight += 1;
                        break;
                }
            }
        }

        if (_lootList.minionLootIds != null)
        {
            for (int i = 0; i < _lootList.minionLootIds.Length; i++)
            {
                lootIds.Add(_lootList.minionLootIds[i]);
                lootIsSummoner.Add(false);
                switch (MinionDatabaseN.instance.GetMinionWithId(_lootList.minionLootIds[i]).rarity)
                {
                    case Rarity.Common:
                        lootWeights.Add(ConstantsN.MINION_COMMON_WEIGHT);
                        totalWeight += ConstantsN.MINION_COMMON_WEIGHT;
                        break;
                    case Rarity.Rare:
                        lootWeights.Add(ConstantsN.MINION_RARE_WEIGHT);
                        totalWeight += ConstantsN.MINION_RARE_WEIGHT;
                        break;
                    case Rarity.Epic:
                        lootWeights.Add(ConstantsN.MINION_EPIC_WEIGHT);
                        totalWeight += ConstantsN.MINION_EPIC_WEIGHT;
                        break;
                    case Rarity.Unique:
                        lootWeights.Add(2);
                        totalWeight += 2;
                        break;
                    case Rarity.Legendary:
                        lootWeights.Add(2);
                        totalWeight += 2;
                        break;
                }
            }    
        }

        if (_lootList.bonusSummonerIds != null)
        {
            for (int i = 0; i < _lootList.bonusSummonerIds.Length; i++)
            {
                if (lootIds.Contains(_lootList.bonusSummonerIds[i].summonerId))
                {
                    int index = lootIds.IndexOf(_lootList.bonusSummonerIds[i].summonerId);
                    lootWeights[index] += _lootList.bonusSummonerIds[i].bonusWeight;
                    totalWeight += _lootList.bonusSummonerIds[i].bonusWeight;
                    continue;
                }

                lootIds.Add(_lootList.bonusSummonerIds[i].summonerId);
                lootWeights.Add(_lootList.bonusSummonerIds[i].bonusWeight);
                totalWeight += _lootList.bonusSummonerIds[i].bonusWeight;
                lootIsSummoner.Add(true);
            }
        }

        if (_lootList.bonusMinionIds != null)
        {
            for (int i = 0; i < _lootList.bonusMinionIds.Length; i++)
            {
                if (lootIds.Contains(_lootList.bonusMinionIds[i].minionId))
                {
                    int index = lootIds.IndexOf(_lootList.bonusMinionIds[i].minionId);
                    Debug.Log(index);
                
                    lootWeights[index] += _lootList.bonusMinionIds[i].bonusWeight;
                    totalWeight += _lootList.bonusMinionIds[i].bonusWeight;
                    continue;
                }

                lootIds.Add(_lootList.bonusMinionIds[i].minionId);
                lootWeights.Add(_lootList.bonusMinionIds[i].bonusWeight);
                totalWeight += _lootList.bonusMinionIds[i].bonusWeight;
                lootIsSummoner.Add(false);
            }
        }

        
        
        loots = new LootN[_lootCount];
        // -1 marks an unused slot, since 0 is a valid index into lootIds.
        lootsIndexInLootList = Enumerable.Repeat(-1, _lootCount).ToArray();
        for (int i = 0; i < _lootCount; i++)
        {
            int w = 0;
            int totalWeightCople = Random.Range(0, totalWeight);
            for (int lw = 0; lw < lootWeights.Count; lw++)
            {
                w += lootWeights[lw];
                if (w > totalWeightCople)
                {
                    // Scans the slots in order and uses the first one that is either empty or
                    // already holds this candidate. For example, with three slots and picks A, B,
                    // A, the result is A with amount 2, B with amount 1, and one empty slot with
                    // amount 0.
                    for (int j = 0; j < loots.Length; j++)
                    {
                        // The first pick of a candidate fills a fresh slot and applies the
                        // unlock-or-card-piece rule. For a summoner already picked earlier in this
                        // roll, level is already 1, so it takes the card-piece path.
                        if (lootsIndexInLootList[j] == -1)
                        {
                            loots[j].amount = 1;

                            lootsIndexInLootList[j] = lw;
                            {
                                if (lootIsSummoner[lw])
                                {
                                    SummonerN summoner = SummonerDatabaseN.instance.GetSummonerWithId(lootIds[lw]);
                                    loots[j].icon = summoner.thumb;
                                    if (summoner.level == 0)
                                    {
                                        summoner.level = 1;
                                        loots[j].isNew = true;
                                    }
                                    else
                                    {
                                        summoner.cardPieceAmount++;
                                        loots[j].isNew = false;
                                    }
                                }
                                else
                                {
                                    MinionN minion = MinionDatabaseN.instance.GetMinionWithId(lootIds[lw]);
                                    minion.cardPieceAmount++;
                                    loots[j].icon = minion.thumb;
                                    loots[j].isNew = false;
                                }
                            }

                            
                            break;
                        }
                        else if (lootsIndexInLootList[j] == lw)
                        {
                            // A repeated pick only raises the slot amount and adds a card piece.
                            // The icon and isNew from the first pick stay.
                            loots[j].amount ++;
                            {
                                if (lootIsSummoner[lw])
                                {
                                    SummonerN summoner = SummonerDatabaseN.instance.GetSummonerWithId(lootIds[lw]);
                                    summoner.cardPieceAmount++;
                                }
                                else
                                {
                                    MinionN minion = MinionDatabaseN.instance.GetMinionWithId(lootIds[lw]);
                                    minion.cardPieceAmount++;
                                }
                            }
                            
                            break;
                        }
                    }
                    break;
                }
            }
        }

        // Trailing slots stay at amount 0 when fewer distinct candidates were picked than
        // _lootCount.
        return loots;
    }


    /// <summary>
    /// Adds one more card piece for each of up to three picks remembered by the last non-stacked
    /// roll. It uses lootIds from that roll, so another card roll in between changes which ids the
    /// indices point to.
    /// </summary>
    public void GiveDoubleReward()
    {
        for (int i = 0; i < loots.Length && i < indexForDoubleReward.Length; i++)
        {
            
            if (i >= lootIds.Capacity)
            {
                return;
            }
            if (isSummonerForDoubleReward[i])
            {
                // The database lookup may return null, in which case that pick gets nothing extra.
                SummonerN summoner = SummonerDatabaseN.instance.GetSummonerWithId(lootIds[indexForDoubleReward[i]]);
                if (summoner != null)
                {
                    summoner.cardPieceAmount++;
                }
            }
            else
            {
                // Minion picks whose remembered index is past the current list are skipped.
                if (indexForDoubleReward[i] >= lootIds.Count)
                {
                    continue;
                }
                MinionN minion = MinionDatabaseN.instance.GetMinionWithId(lootIds[indexForDoubleReward[i]]);
                if (minion != null)
                {
                    minion.cardPieceAmount++;
                }
            }
        }
    }
}

/// <summary>
/// One rolled loot for the win screen; a struct, so a new array holds ready elements.
/// </summary>
public struct LootN
{
    public int amount;
    public Sprite icon;
    public bool isNew;
}
