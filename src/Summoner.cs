/*
 * Holds one summoner's tuning values alongside its running per-level stats, card and gold costs,
 * equipped sub-cards and minions. Initialize resets the running values to the base fields. LevelUP
 * spends cards and gold and grows each stat by an amount scaled by the current level, while
 * ForceLevelUp and SetLevel apply the same growth at no cost. The ApplySummonerData variants
 * rebuild the running values from a saved SummonerData by replaying those per-level increments
 * onto whatever the fields already hold, so they expect Initialize to have run first; they then
 * copy sub-card, minion and skill state and re-add sub-card bonuses. The UpdateSummonerData
 * variants write level, cards, minions and skills back into the save data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class Summoner
{
    public string name;
    public string description;
    public int id;
    public int world;
    public int maxLevel;

    public bool unlocked = true;

    public Sprite summonerImage;
    public Sprite potrait;

    public AudioClip normalSkillCastVoice;
    public AudioClip skillCastVoice;
    public PlayerProjectileBehaviour projectilePrefab;

    public int baseLevelupCard;
    public int levelupCardIncreaseRate;
    /// <summary>
    /// Cards needed for the next level-up; previousRequireLevelCard keeps the value this had before
    /// the most recent level-up.
    /// </summary>
    int requireLevelCard;
    int previousRequireLevelCard;
    public int totalCard;

    public int baseLevelupGold;
    public int levelupGoldIncreaseRate;
    /// <summary>
    /// Gold price of the next level-up, grown by the same level-scaled pattern as the card
    /// requirement.
    /// </summary>
    public int currentLevelGold;

    public int baseHP;
    public int baseHPRecover;
    public float baseHPRegen;
    public int HPIncreaseRate;
    public int HPRecoverIncreaseRate;
    public float HPRegenIncreaseRate;
    public float HPIncreaseMultiplier;
    public float HPRecoverIncreaseMultiplier;
    public float HPRegenIncreaseMultiplier;
    /// <summary>
    /// Running stat values: they start at the base fields and only grow through the level-up
    /// formulas.
    /// </summary>
    int currentBaseHP;
    int currentBaseHPRecover;
    float currentBaseHPRegen;
    /// <summary>
    /// Summed bonuses from equipped passive sub-cards, kept apart from the level stats so
    /// unequipping can subtract exactly what equipping added.
    /// </summary>
    int additionalHP;
    int additionalHPRecover;
    float additionalHPRegen;

    public int baseMP;
    public int baseMPRecover;
    public float baseMPRegen;
    public int MPIncreaseRate;
    public int MPRecoverIncreaseRate;
    public float MPRegenIncreaseRate;
    public float MPIncreaseMultiplier;
    public float MPRecoverIncreaseMultiplier;
    public float MPRegenIncreaseMultiplier;
    int currentBaseMP;
    int currentBaseMPRecover;
    float currentBaseMPRegen;
    int additionalMP;
    int additionalMPRecover;
    float additionalMPRegen;

    /// <summary>
    /// Levels start at 1, and the growth formulas read this value before it is incremented.
    /// </summary>
    int currentLevel = 1;

    public Minion[] minion = new Minion[3];

    //RELIC
    public int[] equippedRelicID = new int[2], equippedSubCardID = new int[2];
    /// <summary>
    /// Two slots each; a sub-card ID of 0 marks an empty slot, which EquipSubCard1/2 skip.
    /// </summary>
    public int[] equippedRelicSlot = new int[2], equippedSubCardSlot = new int[2];

    public Summoner()
    {

    }

    /// <summary>
    /// Resets level, cards, gold price and running stats to their base values and initializes every
    /// minion; call this before any ApplySummonerData variant.
    /// </summary>
    public void Initialize(int _id)
    {
        id = _id;

        currentLevel = 1;
        requireLevelCard = baseLevelupCard;
        totalCard = 0;

        currentLevelGold = baseLevelupGold;

        currentBaseHP = baseHP;
        currentBaseHPRecover = baseHPRecover;
        currentBaseHPRegen = baseHPRegen;

        currentBaseMP = baseMP;
        currentBaseMPRecover = baseMPRecover;
        currentBaseMPRegen = baseMPRegen;

        for (int i = 0; i < 1; i++)
        {
            equippedRelicID[i] = 0;
            equippedSubCardID[i] = 0;
            equippedRelicSlot[i] = 255;
            equippedRelicSlot[i] = 255;

        }

        for (int i = 0; i < minion.Length; i++)
        {
            minion[i].Initialize();
        }
        // Only the first minion starts unlocked after a reset.
        minion[0].unlocked = true;
    }

    public int GetId()
    {
        return id;
    }

    public void LevelUP()
    {
        // Both costs must be covered, but the deduction below depends on the test flag.
        if (totalCard >= requireLevelCard && SaveDataManager.singleton.saveData.totalGold >= currentLevelGold)
        {
            // While upgradeTest is set the stats still grow but no cards or gold are taken.
            if (!SummonerUIManager.singleton.upgradeTest)
            {

                totalCard -= requireLevelCard;

                HomeDisplayUI.Singleton.UpdateGold(-currentLevelGold);
            }

            // Growth scales with the level being left: at level 1 with multiplier 1.5 and rate 10
            // this adds (int)15 = 15 HP; at level 2 it adds 30. The int cast truncates, so 1.3 ×
            // 10 = 13 but 1.25 × 3 adds 3.
            currentBaseHP += (int)((currentLevel * HPIncreaseMultiplier) * HPIncreaseRate);
            currentBaseHPRecover += (int)((currentLevel * HPRecoverIncreaseMultiplier) * HPRecoverIncreaseRate);
            currentBaseHPRegen += (currentLevel * HPRegenIncreaseMultiplier) * HPRegenIncreaseRate;

            currentBaseMP += (int)((currentLevel * MPIncreaseMultiplier) * MPIncreaseRate);
            currentBaseMPRecover += (int)((currentLevel * MPRecoverIncreaseMultiplier) * MPRecoverIncreaseRate);
            currentBaseMPRegen += (currentLevel * MPRegenIncreaseMultiplier) * MPRegenIncreaseRate;

            previousRequireLevelCard = requireLevelCard;
            // With baseLevelupCard 10 and rate 5, the requirement goes 10 → 25 (1×5+10) → 45
            // (2×5+10).
            requireLevelCard += (currentLevel * levelupCardIncreaseRate) + baseLevelupCard;

            currentLevelGold += (currentLevel * levelupGoldIncreaseRate) + baseLevelupGold;

            // Incremented last because every formula above must see the level being left.
            currentLevel++;
        }
    }

    /// <summary>
    /// Same growth and cost increases as LevelUP, with no check or deduction of cards or gold.
    /// </summary>
    public void ForceLevelUp()
    {

        currentBaseHP += (int)((currentLevel * HPIncreaseMultiplier) * HPIncreaseRate);
        currentBaseHPRecover += (int)((currentLevel * HPRecoverIncreaseMultiplier) * HPRecoverIncreaseRate);
        currentBaseHPRegen += (currentLevel * HPRegenIncreaseMultiplier) * HPRegenIncreaseRate;

        currentBaseMP += (int)((currentLevel * MPIncreaseMultiplier) * MPIncreaseRate);
        currentBaseMPRecover += (int)((currentLevel * MPRecoverIncreaseMultiplier) * MPRecoverIncreaseRate);
        currentBaseMPRegen += (currentLevel * MPRegenIncreaseMultiplier) * MPRegenIncreaseRate;

        previousRequireLevelCard = requireLevelCard;
        requireLevelCard += (currentLevel * levelupCardIncreaseRate) + baseLevelupCard;

        currentLevelGold += (currentLevel * levelupGoldIncreaseRate) + baseLevelupGold;

        currentLevel++;
    }

    public void SetLevel(int _level)
    {
        // Only raises the level: a target at or below the current level does nothing. From 1 to 4
        // it runs three level-ups, at levels 1, 2 and 3.
        while (currentLevel < _level)
        {
            ForceLevelUp();
        }

    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public int GetTotalCard()
    {
        return totalCard;
    }

    public int GetRequireCard()
    {
        return requireLevelCard;
    }

    public float GetCardProgress()
    {
        // Can exceed 1 once enough cards are held; a zero requirement gives infinity or NaN from
        // the float division instead of throwing.
        return totalCard / (float)(requireLevelCard);
    }

    public int GetCurrentBaseHP()
    {
        return currentBaseHP;
    }

    public int GetCurrentBaseHPRecover()
    {
        return currentBaseHPRecover;
    }

    public float GetCurrentBaseHPRegen()
    {
        return currentBaseHPRegen;
    }

    public int GetCurrentBaseMP()
    {
        return currentBaseMP;
    }

    public int GetCurrentBaseMPRecover()
    {
        return currentBaseMPRecover;
    }

    public float GetCurrentBaseMPRegen()
    {
        return currentBaseMPRegen;
    }
    /// <summary>
    /// Previews what the next LevelUP will add, using the same truncated formula; the
    /// add-then-subtract just returns that increment, e.g. 15 at level 1 with multiplier 1.5 and
    /// rate 10.
    /// </summary>
    public int GetIncreaseHP()
    {
        int compare = currentBaseHP + (int)((currentLevel * HPIncreaseMultiplier) * HPIncreaseRate);
        return compare - currentBaseHP;
    }

    public int GetIncreaseHPRec()
    {
        int compare = currentBaseHPRecover + (int)((currentLevel * HPRecoverIncreaseMultiplier) * HPRecoverIncreaseRate);
        return compare - currentBaseHPRecover;
    }

    public float GetIncreaseHPReg()
    {
        float compare = currentBaseHPRegen + (currentLevel * HPRegenIncreaseMultiplier) * HPRegenIncreaseRate;
        return compare - currentBaseHPRegen;
    }

    public int GetIncreaseMP()
    {
        int compare = currentBaseMP + (int)((currentLevel * MPIncreaseMultiplier) * MPIncreaseRate);
        return compare - currentBaseMP;
    }

    public int GetIncreaseMPRec()
    {
        int compare = currentBaseMPRecover + (int)((currentLevel * MPRecoverIncreaseMultiplier) * MPRecoverIncreaseRate);
        return compare - currentBaseMPRecover;
    }
    public float GetIncreaseMPReg()
    {
        float compare = currentBaseMPRegen + (currentLevel * MPRegenIncreaseMultiplier) * MPRegenIncreaseRate;
        return compare - currentBaseMPRegen;
    }

    public int GetRequiredGold()
    {
        return currentLevelGold;
    }

    /// <summary>
    /// Checks cards only; LevelUP also requires enough gold.
    /// </summary>
    public bool CardEnough()
    {
        return totalCard >= requireLevelCard;
    }

    /// <summary>
    /// Adds the slot-0 card's bonuses only for passive cards. Each call adds again, so it must run
    /// once per equip and be paired with UnEquipSubCard1.
    /// </summary>
    public void EquipSubCard1()
    {
        if (equippedSubCardID[0] == 0)
        {
            return;
        }
        SubCard card = ItemManager.singleton.GetSubCard(equippedSubCardID[0]);
        if (card.cardType == SubCard.CardType.passive)
        {
            additionalHP += card.addHP;
            additionalHPRecover += card.addHPRecover;
            additionalHPRegen += card.addHPRegen;
            additionalMP += card.addMP;
            additionalMPRecover += card.addMPRecover;
            additionalMPRegen += card.addMPRegen;
        }
    }

    public void EquipSubCard2()
    {
        if (equippedSubCardID[1] == 0)
        {
            return;

        }
        SubCard card = ItemManager.singleton.GetSubCard(equippedSubCardID[1]);
        if (card.cardType == SubCard.CardType.passive)
        {
            additionalHP += card.addHP;
            additionalHPRecover += card.addHPRecover;
            additionalHPRegen += card.addHPRegen;
            additionalMP += card.addMP;
            additionalMPRecover += card.addMPRecover;
            additionalMPRegen += card.addMPRegen;

        }

    }
    /// <summary>
    /// Subtracts the same passive bonuses that EquipSubCard1 added, then marks the slot empty with
    /// ID 0.
    /// </summary>
    public void UnEquipSubCard1()
    {
        SubCard card = ItemManager.singleton.GetSubCard(equippedSubCardID[0]);
        if (card.cardType == SubCard.CardType.passive)
        {
            additionalHP -= card.addHP;
            additionalHPRecover -= card.addHPRecover;
            additionalHPRegen -= card.addHPRegen;
            additionalMP -= card.addMP;
            additionalMPRecover -= card.addMPRecover;
            additionalMPRegen -= card.addMPRegen;
        }

        equippedSubCardID[0] = 0;
    }
    public void UnEquipSubCard2()
    {
        SubCard card = ItemManager.singleton.GetSubCard(equippedSubCardID[1]);
        if (card.cardType == SubCard.CardType.passive)
        {
            additionalHP -= card.addHP;
            additionalHPRecover -= card.addHPRecover;
            additionalHPRegen -= card.addHPRegen;
            additionalMP -= card.addMP;
            additionalMPRecover -= card.addMPRecover;
            additionalMPRegen -= card.addMPRegen;
        }
        equippedSubCardID[1] = 0;
    }

    /// <summary>
    /// Restores state from the given save entry, replaying level-up growth onto the current fields;
    /// the gold price is not replayed here and keeps its prior value.
    /// </summary>
    public void ApplySummonerData(SummonerData _data)
    {
        unlocked = _data.unlocked;
        currentLevel = _data.currentLevel;
        totalCard = _data.totalCard;

        // Pass i adds the growth that LevelUP applies when leaving level i, so pass 0 adds
        // nothing. For saved level 3 with multiplier 1.5 and rate 10 it adds 0 + 15 + 30, matching
        // two LevelUP calls.
        for (int i = 0; i < currentLevel; i++)
        {
            Debug.Log(name + " current base hp : " + currentBaseHP);
            currentBaseHP += (int)((i * HPIncreaseMultiplier) * HPIncreaseRate);
            currentBaseHPRecover += (int)((i * HPRecoverIncreaseMultiplier) * HPRecoverIncreaseRate);
            currentBaseHPRegen += (i * HPRegenIncreaseMultiplier) * HPRegenIncreaseRate;

            currentBaseMP += (int)((i * MPIncreaseMultiplier) * MPIncreaseRate);
            currentBaseMPRecover += (int)((i * MPRecoverIncreaseMultiplier) * MPRecoverIncreaseRate);
            currentBaseMPRegen += (i * MPRegenIncreaseMultiplier) * MPRegenIncreaseRate;

            // Pass 0 adds nothing, so after Initialize (requirement 10, rate 5) level 2 gives 10 +
            // 15 = 25, the same value LevelUP produces.
            requireLevelCard += (i * levelupCardIncreaseRate) + (i > 0 ? baseLevelupCard : 0);

            // Stops one pass early so this ends on the requirement before the last level-up, e.g.
            // 10 for level 2, starting from its current value.
            if (i < currentLevel - 1)
            {
                previousRequireLevelCard += (i * levelupCardIncreaseRate) + baseLevelupCard;
            }
        }

        // One loop covers three arrays: sub-card slots 0–1, minions 0–2 and skills 0–3, so the
        // save data must hold at least that many entries of each.
        for (int i = 0; i < 4; i++)
        {
            if (i < 2)
            {
                equippedSubCardID[i] = _data.equippedSubCardID[i];
                equippedSubCardSlot[i] = _data.equippedSubCardSlot[i];
            }
            if (i < 3)
            {

                minion[i].ApplyMinionData(_data.minionData[i]);
            }

            if (_data.skillData[i].unlocked)
            {

                // Only unlocked skills are leveled, with the saved level minus one as the
                // argument.
                AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).ForceLevelUp(_data.skillData[i].level - 1);
            }
        }
        // Bonuses are re-added after the IDs are copied, because equipping looks them up by the
        // stored ID.
        EquipSubCard1();
        EquipSubCard2();
    }

    /// <summary>
    /// Same restore as the overload above, but it reads the save entry at this summoner's id.
    /// </summary>
    public void ApplySummonerData()
    {
        SummonerData _data = SaveDataManager.singleton.saveData.summonerData[id];

        unlocked = _data.unlocked;
        currentLevel = _data.currentLevel;
        totalCard = _data.totalCard;

        for (int i = 0; i < currentLevel; i++)
        {
            currentBaseHP += (int)((i * HPIncreaseMultiplier) * HPIncreaseRate);
            currentBaseHPRecover += (int)((i * HPRecoverIncreaseMultiplier) * HPRecoverIncreaseRate);
            currentBaseHPRegen += (i * HPRegenIncreaseMultiplier) * HPRegenIncreaseRate;

            currentBaseMP += (int)((i * MPIncreaseMultiplier) * MPIncreaseRate);
            currentBaseMPRecover += (int)((i * MPRecoverIncreaseMultiplier) * MPRecoverIncreaseRate);
            currentBaseMPRegen += (i * MPRegenIncreaseMultiplier) * MPRegenIncreaseRate;

            requireLevelCard += (i * levelupCardIncreaseRate) + (i > 0 ? baseLevelupCard : 0);

            if (i < currentLevel - 1)
            {
                previousRequireLevelCard += (i * levelupCardIncreaseRate) + baseLevelupCard;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            if (i < 2)
            {
                equippedSubCardID[i] = _data.equippedSubCardID[i];
                equippedSubCardSlot[i] = _data.equippedSubCardSlot[i];
            }
            if (i < 3)
            {

                minion[i].ApplyMinionData(_data.minionData[i]);
            }

            if (_data.skillData[i].unlocked)
            {

                AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).ForceLevelUp(_data.skillData[i].level - 1);
            }
        }
        EquipSubCard1();
        EquipSubCard2();
    }

    /// <summary>
    /// Restore that, unlike the other variants, also replays the gold price, checks each skill for
    /// null and passes the saved skill level unchanged; it also honours the unlock-all setting.
    /// </summary>
    public void ApplyNewSummonerData()
    {
        SummonerData _data = SaveDataManager.singleton.saveData.summonerData[id];

        unlocked = _data.unlocked;
        currentLevel = _data.currentLevel;

        for (int i = 0; i < currentLevel; i++)
        {
            currentBaseHP += (int)((i * HPIncreaseMultiplier) * HPIncreaseRate);
            currentBaseHPRecover += (int)((i * HPRecoverIncreaseMultiplier) * HPRecoverIncreaseRate);
            currentBaseHPRegen += (i * HPRegenIncreaseMultiplier) * HPRegenIncreaseRate;

            currentBaseMP += (int)((i * MPIncreaseMultiplier) * MPIncreaseRate);
            currentBaseMPRecover += (int)((i * MPRecoverIncreaseMultiplier) * MPRecoverIncreaseRate);
            currentBaseMPRegen += (i * MPRegenIncreaseMultiplier) * MPRegenIncreaseRate;

            requireLevelCard += (i * levelupCardIncreaseRate) + (i > 0 ? baseLevelupCard : 0);

            // Each pass adds the gold increment for level i.
            currentLevelGold += (i * levelupGoldIncreaseRate) + (i > 0 ? baseLevelupGold : 0);

            if (i < currentLevel - 1)
            {
                previousRequireLevelCard += (i * levelupCardIncreaseRate) + baseLevelupCard;
            }
        }

        for (int i = 0; i < 4; i++)
        {
            if (i < 2)
            {
                equippedSubCardID[i] = _data.equippedSubCardID[i];
                equippedSubCardSlot[i] = _data.equippedSubCardSlot[i];
            }
            if (i < 3)
            {

                minion[i].ApplyMinionData(_data.minionData[i]);
            }

            if (AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i) != null)
            {

                AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).ForceLevelUp(_data.skillData[i].level);
            }
        }


        EquipSubCard1();
        EquipSubCard2();
        // Unlock-all overrides the saved card count with 999 and gives every minion 999 pieces and
        // an unlocked state; otherwise the saved count is used.
        if (SaveDataManager.singleton.GetUnlockAll())
        {
            totalCard = 999;
            for (int i = 0; i < minion.Length; i++)
            {
                minion[i].totalPieces = 999;
                minion[i].unlocked = true;
            }
        }
        else
        {
            totalCard = _data.totalCard;
        }
    }

    /// <summary>
    /// Writes level, cards, minion state and skill state into the given entry; equipped sub-card
    /// IDs and slots are not written here.
    /// </summary>
    public void UpdateSummonerData(SummonerData _data)
    {
        _data.unlocked = unlocked;
        _data.currentLevel = currentLevel;

        _data.totalCard = totalCard;
        for (int i = 0; i < 4; i++)
        {
            if (i < 3)
            {

                _data.minionData[i].unlocked = minion[i].unlocked;
                _data.minionData[i].level = minion[i].level;
                _data.minionData[i].totalPieces = minion[i].totalPieces;
            }

            // Reads the skill at each index 0–3 without a null check, so every index must resolve
            // to a skill.
            _data.skillData[i].unlocked = AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).unlocked;
            _data.skillData[i].level = AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).level;
        }
    }

    /// <summary>
    /// Writes into the save entry at this summoner's id, skipping any skill index that has no
    /// skill, where the overload above does not.
    /// </summary>
    public void UpdateSummonerData()
    {
        SummonerData _data = SaveDataManager.singleton.saveData.summonerData[id];

        _data.unlocked = unlocked;
        _data.currentLevel = currentLevel;

        _data.totalCard = totalCard;
        for (int i = 0; i < 4; i++)
        {
            if (i < 3)
            {

                _data.minionData[i].unlocked = minion[i].unlocked;
                _data.minionData[i].level = minion[i].level;
                _data.minionData[i].totalPieces = minion[i].totalPieces;
            }
            if (AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i) != null)
            {

                _data.skillData[i].unlocked = AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).unlocked;
                _data.skillData[i].level = AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, i).level;
            }
        }
    }

}
