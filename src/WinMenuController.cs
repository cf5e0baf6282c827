/*
 * Runs the victory screen after a stage: it rates the run with one to three stars, rolls that many
 * weighted rewards, writes them into the save data and then reveals them slot by slot. Start takes
 * one of four paths: a test animation, a regular stage (build the loot pool, CheckRank, DropLoot,
 * IEnShowLoot), an event stage that pays event currency by damage dealt, or the tutorial with
 * fixed gold and soul. The slot arrays lootPic, stars, amountText, newLoot, oldLoot and
 * newCardIndicator share one slot index, and droppedLoot and lootAmount fill the first starAmount
 * slots. Public handlers drive retry, return and stamina recovery.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class WinMenuController : MonoBehaviour
{
    /// <summary>
    /// Seconds before the first star, and between each star appearing and its loot animation
    /// starting, in IEnShowLoot.
    /// </summary>
    public float showStarWaitTime = 0.2f;

    /// <summary>
    /// Chooses which animator set IEnTestLoot plays for every slot; BtnTest flips it.
    /// </summary>
    public bool testNewCard = true;

    public bool isTutorial;
    public LoadScene loadScene;

    public Text recoverDiamondConsumedValue;
    public GameObject outOfStaminaPanel;


    /// <summary>
    /// Fixed rewards that DropTutorialLoot grants instead of rolling the loot table.
    /// </summary>
    [Header("For tutorial use")]
    public int goldAmount;
    public int soulAmount;

    public Sprite goldSprite;
    public Sprite soulSprite;

    [Header("For non-tutorial use")]
    [SerializeField] [Range(0f, 1f)] private float doubleRewardChance;
    [SerializeField] private Button doubleButton;
    [SerializeField] private GameObject recoverStaminaPanel;
    /// <summary>
    /// Objects hidden on event stages, where only the middle slot carries a reward.
    /// </summary>
    [SerializeField] private GameObject[] eventDisableGO;

    /// <summary>
    /// These slot arrays are indexed 0 to 2 in step; IEnShowLoot reveals slot i together with star
    /// i.
    /// </summary>
    public Image[] lootPic = new Image[3];
    public GameObject[] stars = new GameObject[3];
    public Text[] amountText = new Text[3];

    /// <summary>
    /// The base of one star; CheckRank can raise it to 3 and the tutorial sets it to 2. It is also
    /// the number of loot rolls.
    /// </summary>
    private int starAmount = 1;

    //Calculation for star
    public float star2Time;
    /// <summary>
    /// A second star needs hpRatio at least star2HpRate and usedTime at most star2Time; the third
    /// needs both star3 limits as well and is only checked once the second is earned.
    /// </summary>
    public float star2HpRate;
    public float star3Time;
    public float star3HpRate;

    [Header("Testing variable")]
    public bool testCardEffect;
    /// <summary>
    /// The only source of the EXP figure shown; CheckRank copies it into startExp.
    /// </summary>
    public int EXPGain = 100;
    public float incrementDuration = 0.5f;

    public Image SummonerImage;
    public Text SummonerLevel;
    public Image SummonerExpBar;
    public Text RankValue;
    public Text TimeValue;
    public Text StageLevel;
    public Text ExpValue;
    public GameObject Transition;

    public string HomeScene;

    public float newCardWaitTime;      //The time that the new card will take for the end of zoom-out
    public float oldCardWaitTime;      //The time that the old card will take for the end of zoom-out
    public float newCardFinishTime;    //The time that the new card will take from the end of zoom-out until the end of shine animation
    public float oldCardFinishTime;    //The time that the old card will take from the end of zoom-out until the end of shine animation

    public Animator[] newLoot;      //The animator object that holds loot for new card
    public Animator[] oldLoot;      //The animator object that holds loot for old card

    public GameObject[] newCardIndicator = new GameObject[3];   // Red only shows when new card is given

    public Button continueButton;
    public Button retryButton;

    private int startExp;
    private int currentEXP;
    private int currentLevel;
    private bool runEXPAnim;    //bool for updating animation
    private TimeSpan timespan;

    private int world;
    private int stage;
    private int diff;

    /// <summary>
    /// Amount actually credited per slot after new-card unlocks and the gold multiplier; DoubleLoot
    /// credits the same figures again.
    /// </summary>
    private int[] lootAmount = new int[3];
    private List<Loot> lootList;
    /// <summary>
    /// Loot shown in each slot, in slot order; IEnShowLoot reads isNew from it to pick the
    /// animation.
    /// </summary>
    private List<Loot> droppedLoot;

    private bool isEvent;
    /// <summary>
    /// Event currency earned this run, computed once in Start and added a second time by
    /// DoubleLoot.
    /// </summary>
    private int eventLootAmount;

    private void Start()
    {
        // Tutorial runs skip all stage lookups and only grant goldAmount and soulAmount.
        if (!isTutorial)
        {
            if (testCardEffect)
            {
                // Test mode plays the reveal animation on all three slots and returns before
                // anything is granted or saved.
                StartCoroutine(IEnTestLoot());
                return;
            }

            isEvent = EndGameDetails.isEvent;
            EnableDoubleButton();

            if (!isEvent)
            {
                // These indices select rows in LootTable's world and bonus lists below, so they
                // must be in range for both.
                world = SelectedStage.instance.selectedWorld;
                stage = SelectedStage.instance.selectedStage;
                diff = SelectedStage.instance.selectedDifficulty;

                //Change world boss bool to true
                switch (SelectedStage.instance.stageSceneName)
                {
                    // Each boss scene sets its own worldBossDefeated flag and unlocks an
                    // achievement only the first time; the flag reaches disk through the SaveFile
                    // call in DropLoot.
                    case "U_Lv5":
                        {
                            if (!SaveDataManager.singleton.saveData.worldBossDefeated[0])
                            {
                                SaveDataManager.singleton.saveData.worldBossDefeated[0] = true;
                                TSGameServiceManager.singleton.UnlockAchievement("You are the Overlord!");
                            }
                            break;
                        }
                    case "H_Lv9":
                        {
                            if (!SaveDataManager.singleton.saveData.worldBossDefeated[1])
                            {
                                SaveDataManager.singleton.saveData.worldBossDefeated[1] = true;
                                TSGameServiceManager.singleton.UnlockAchievement("The Tyrant of Hell Fire");
                            }
                            break;
                        }
                    case "E_Lv8":
                        {
                            if (!SaveDataManager.singleton.saveData.worldBossDefeated[2])
                            {
                                SaveDataManager.singleton.saveData.worldBossDefeated[2] = true;
                                TSGameServiceManager.singleton.UnlockAchievement("King of Human");
                            }
                            break;
                        }
                }

                //Generate loots
                lootList = new List<Loot>();
                lootList.Clear();

                //List for different types of loots separately
                List<Loot> overallsummonerCardsList = new List<Loot>();
                List<Loot> overallMinionCardList = new List<Loot>();
                List<Loot> overallEnhancementCardList = new List<Loot>();

                // The loop runs over the minion loot length; summoner and enhancement entries are
                // copied only for indices below it, so position i in each list matches entry i of
                // its source array.
                for (int i = 0; i < LootTable.singleton.worldList[world].minionCardLoot.Length; i++)
                {
                    overallMinionCardList.Add(new Loot(LootTable.singleton.worldList[world].minionCardLoot[i]));

                    if (i < LootTable.singleton.worldList[world].summonerCardLoot.Length)
                    {
                        overallsummonerCardsList.Add(new Loot(LootTable.singleton.worldList[world].summonerCardLoot[i]));
                    }

                    if (i < LootTable.singleton.worldList[world].enhancementCardLoot.Length)
                    {
                        overallEnhancementCardList.Add(new Loot(LootTable.singleton.worldList[world].enhancementCardLoot[i]));
                    }
                }

                //Gold/Soul
                Loot gold = new Loot(LootTable.singleton.gold);
                Loot soul = new Loot(LootTable.singleton.soul);

                List<BonusLootInfo> bonusLootList;

                // Difficulty 0 selects the easy list, 1 the normal list, and any other value falls
                // through to the hard list.
                if (diff == 0)
                {
                    bonusLootList = new List<BonusLootInfo>(LootTable.singleton.worldBonusList[world].stageLootList[stage].easyLoot);
                }
                else if (diff == 1)
                {
                    bonusLootList = new List<BonusLootInfo>(LootTable.singleton.worldBonusList[world].stageLootList[stage].normalLoot);
                }
                else
                {
                    bonusLootList = new List<BonusLootInfo>(LootTable.singleton.worldBonusList[world].stageLootList[stage].hardLoot);
                }
                // Each bonus entry raises the weight of one loot, chosen by its type and by index
                // into that type's list; gold and soul bonuses also raise the amount paid. For
                // example, a MinionCard entry with index 2 and bonusDropWeight 5 adds 5 to minion
                // 2's dropWeight.
                for (int i = 0; i < bonusLootList.Count; i++)
                {
                    switch (bonusLootList[i].type)
                    {
                        case Loot.LootType.summonerCard:
                            overallsummonerCardsList[bonusLootList[i].index].dropWeight += bonusLootList[i].bonusDropWeight;
                            break;
                        case Loot.LootType.MinionCard:
                            overallMinionCardList[bonusLootList[i].index].dropWeight += bonusLootList[i].bonusDropWeight;
                            break;
                        case Loot.LootType.EnhancementCard:
                            overallEnhancementCardList[bonusLootList[i].index].dropWeight += bonusLootList[i].bonusDropWeight;
                            break;
                        case Loot.LootType.Gold:
                            gold.dropWeight += bonusLootList[i].bonusDropWeight;
                            gold.amount += bonusLootList[i].bonusAmount;
                            break;
                        case Loot.LootType.Soul:
                            soul.dropWeight += bonusLootList[i].bonusDropWeight;
                            soul.amount += bonusLootList[i].bonusAmount;
                            break;
                    }
                }

                // The combined list is the pool that GetLoot draws from; its order does not matter
                // because GetLoot shuffles it first.
                lootList.AddRange(overallsummonerCardsList);
                lootList.AddRange(overallMinionCardList);
                lootList.AddRange(overallEnhancementCardList);
                lootList.Add(gold);
                lootList.Add(soul);
                // CheckRank goes straight on to DropLoot and the reveal, so the pool must be
                // complete before this call.
                CheckRank();
            }
            else    //For Event
            {
                //Remove 2 starting loot, set 3 star
                for (int i = 0; i < eventDisableGO.Length; i++)
                {
                    eventDisableGO[i].SetActive(false);
                }

                for (int i = 0; i < 3; i++)
                {
                    stars[i].SetActive(true);
                }

                //Double button
                EnableDoubleButton();

                //Calculation
                eventLootAmount = EndGameDetails.instance.accumulateDamage / EndGameDetails.instance.accumulateDamageThreshold;
                // The integer division above pays one unit per full threshold of damage: 2500
                // damage with a threshold of 1000 pays 2, and anything under 1000 pays 0. The
                // event path never reaches DropLoot, so the reward is saved here.
                SaveDataManager.singleton.saveData.eventCurrency[EndGameDetails.instance.currencyId] += eventLootAmount;

                SaveDataManager.singleton.SaveFile();

                // The reward goes into slot 1, the middle slot, and is shown at once without
                // IEnShowLoot, which is why the buttons are enabled at the end of this branch.
                lootPic[1].sprite = EndGameDetails.instance.currencySprite;
                lootPic[1].GetComponent<RectTransform>().parent.gameObject.SetActive(true);
                amountText[1].text = "x " + eventLootAmount;
                amountText[1].gameObject.SetActive(true);

                oldLoot[1].gameObject.SetActive(true);

                retryButton.interactable = true;
                continueButton.interactable = true;
                // The double button is only usable if EnableDoubleButton left it active.
                doubleButton.interactable = doubleButton.gameObject.activeInHierarchy;
            }

        }
        else
        {
            DropTutorialLoot();
        }
    }

    /// <summary>
    /// Counts stars from the run's HP ratio and time, records easy-difficulty perfect scores,
    /// reports the result, and then hands off to DropLoot.
    /// </summary>
    private void CheckRank()
    {
        float hpRatio = EndGameDetails.instance.hpRatio;
        float usedTime = EndGameDetails.instance.usedTime;

        // Example with star2HpRate 0.5, star2Time 120, star3HpRate 0.8 and star3Time 90: hpRatio
        // 0.9 with usedTime 100 passes the second-star test but fails the third on time, giving 2
        // stars.
        if (hpRatio >= star2HpRate && usedTime <= star2Time)
        {
            starAmount++;
            if (hpRatio >= star3HpRate && usedTime <= star3Time)
            {
                starAmount++;
            }
        }

        // Perfect flags are tracked only for 3-star clears on easy, and only until allEasyPerfect
        // is set. Each clear marks its world's stage, then the overall flag is recomputed, and the
        // achievement unlocks on the run where that flag turns true.
        if (!SaveDataManager.singleton.saveData.allEasyPerfect && starAmount == 3 && SelectedStage.instance.selectedDifficulty == 0)
        {
            switch (SelectedStage.instance.selectedWorld)
            {
                case 0:
                    if (!SaveDataManager.singleton.saveData.underworldStagePerfectScore[SelectedStage.instance.selectedStage])
                    {
                        SaveDataManager.singleton.saveData.underworldStagePerfectScore[SelectedStage.instance.selectedStage] = true;
                    }
                    break;
                case 1:
                    if (!SaveDataManager.singleton.saveData.hellfireStagePerfectScore[SelectedStage.instance.selectedStage])
                    {
                        SaveDataManager.singleton.saveData.hellfireStagePerfectScore[SelectedStage.instance.selectedStage] = true;
                    }
                    break;
                case 2:
                    if (!SaveDataManager.singleton.saveData.earthStagePerfectScore[SelectedStage.instance.selectedStage])
                    {
                        SaveDataManager.singleton.saveData.earthStagePerfectScore[SelectedStage.instance.selectedStage] = true;
                    }
                    break;
            }

            SaveDataManager.singleton.saveData.allEasyPerfect = SaveDataManager.singleton.saveData.AllEasyStagePerfect();
            if (SaveDataManager.singleton.saveData.allEasyPerfect)
            {
                TSGameServiceManager.singleton.UnlockAchievement("Perfect Score");
            }
        }

        TSAnalytic.ReportLevelComplete(SelectedStage.instance.stageSceneName, starAmount);

        SelectedStage.instance.wonStarRank = starAmount;

        timespan = TimeSpan.FromSeconds(usedTime);
        startExp = EXPGain;
        runEXPAnim = true;

        DropLoot();
    }

    /// <summary>
    /// Builds a random ordering by repeatedly removing a random element from a copy of lootList, so
    /// lootList keeps its order and the result holds every entry once.
    /// </summary>
    private List<Loot> GetShuffleLoot()
    {
        var tempList = new List<Loot>(lootList);
        var shuffleList = new List<Loot>();

        while (tempList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, tempList.Count);
            shuffleList.Add(tempList[index]);
            tempList.RemoveAt(index);
        }

        return shuffleList;
    }

    /// <summary>
    /// Weighted pick in which each loot's chance is its dropWeight divided by the total weight.
    /// </summary>
    private Loot GetLoot()
    {
        int totalWeight = 0;
        var shuffleList = GetShuffleLoot();

        for (int i = 0; i < shuffleList.Count; i++)
        {
            totalWeight += shuffleList[i].dropWeight;
        }

        // The int overload of Random.Range excludes its maximum, so randomNum runs from 0 to
        // totalWeight - 1. With weights 5, 3 and 2 the total is 10; randomNum 7 fails the first
        // entry (7 < 5) and stops at the second (7 < 8).
        int randomNum = UnityEngine.Random.Range(0, totalWeight);
        int runningWeight = 0;

        for (int i = 0; i < shuffleList.Count; i++)
        {
            runningWeight += shuffleList[i].dropWeight;
            if (randomNum < runningWeight)
            {
                return shuffleList[i];
            }
        }

        // Reached when every dropWeight is zero, because randomNum is then 0 and no entry
        // satisfies 0 < runningWeight.
        return null;
    }

    /// <summary>
    /// Rolls one loot per star, with repeats possible, and credits each one to the player's
    /// collections or currencies. It then saves once and starts the reveal.
    /// </summary>
    private void DropLoot()
    {
        droppedLoot = new List<Loot>();

        for (int i = 0; i < starAmount; i++)
        {
            var loot = new Loot(GetLoot());
            // lootAmount starts as the rolled amount; the cases below may lower it for unlocks or
            // scale it for gold.
            lootAmount[i] = loot.amount;
            lootPic[i].sprite = loot.lootSprite;
            amountText[i].text = "x " + lootAmount[i];

            switch (loot.type)
            {
                case Loot.LootType.summonerCard:

                    // The first copy of a locked summoner card is spent on unlocking it, so only
                    // the remainder is added to totalCard; a drop of 3 unlocks the summoner and
                    // adds 2.
                    if (!SummonerManager.singleton.summonerList[loot.summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[loot.summonerID].unlocked = true;

                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();

                        //For count down to see new summoner
                        SaveDataManager.singleton.saveData.summonerData[loot.summonerID].startTime.FromSystemTime(DateTime.Now.ToUniversalTime().AddHours(-3));
                        lootAmount[i]--;
                        loot.isNew = true;
                    }

                    SummonerManager.singleton.summonerList[loot.summonerID].totalCard += lootAmount[i];
                    SummonerManager.singleton.summonerList[loot.summonerID].UpdateSummonerData();

                    break;
                case Loot.LootType.MinionCard:

                    // Minion and enhancement cards follow the same rule: one piece unlocks the
                    // card (through LevelUp for enhancements), the rest are added as pieces, and
                    // isNew selects the new-card animation.
                    if (!SummonerManager.singleton.summonerList[loot.summonerID].minion[loot.minionID].unlocked)
                    {
                        lootAmount[i]--;
                        SummonerManager.singleton.summonerList[loot.summonerID].minion[loot.minionID].unlocked = true;
                        loot.isNew = true;
                    }

                    SummonerManager.singleton.summonerList[loot.summonerID].minion[loot.minionID].totalPieces += lootAmount[i];
                    SummonerManager.singleton.summonerList[loot.summonerID].UpdateSummonerData();

                    break;
                case Loot.LootType.EnhancementCard:

                    if (!EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].isUnlocked)
                    {
                        lootAmount[i]--;
                        EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].LevelUp();
                        loot.isNew = true;
                    }

                    EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].currentPieces += lootAmount[i];

                    // The save record is copied from the in-memory enhancement so its pieces and
                    // level match after the grant.
                    SaveDataManager.singleton.saveData.enhancementData[loot.enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[loot.enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[loot.enhancementID].level = EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].level;

                    break;
                case Loot.LootType.Gold:
                    // The multiplied gold is truncated to an int, so 15 gold at 1.5 becomes 22.
                    // The text is rewritten because it was set before scaling.
                    lootAmount[i] = (int)(lootAmount[i] * EndGameDetails.instance.goldDropMultiplier);
                    SaveDataManager.singleton.saveData.totalGold += lootAmount[i];
                    loot.isNew = false;
                    amountText[i].text = "x " + lootAmount[i];
                    break;
                case Loot.LootType.Soul:
                    SaveDataManager.singleton.saveData.totalSoul += lootAmount[i];
                    loot.isNew = false;
                    break;
            }

            droppedLoot.Add(loot);
        }

        // This one save covers the loot, the unlocks and any boss or perfect-score flags set
        // earlier in Start and CheckRank.
        SaveDataManager.singleton.SaveFile();

        StartCoroutine(IEnShowLoot());
    }

    /// <summary>
    /// Grants the fixed tutorial gold and soul into slots 0 and 1, and sets starAmount to 2 so
    /// IEnShowLoot reveals exactly those two slots.
    /// </summary>
    private void DropTutorialLoot()
    {
        droppedLoot = new List<Loot>();
        starAmount = 2;

        Loot loot1 = new Loot();
        loot1.isNew = false;
        loot1.amount = goldAmount;
        lootPic[0].sprite = goldSprite;
        amountText[0].text = "x " + goldAmount;
        droppedLoot.Add(loot1);
        SaveDataManager.singleton.saveData.totalGold += goldAmount;

        Loot loot2 = new Loot();
        loot2.isNew = false;
        loot2.amount = soulAmount;
        lootPic[1].sprite = soulSprite;
        amountText[1].text = "x " + soulAmount;
        droppedLoot.Add(loot2);
        SaveDataManager.singleton.saveData.totalSoul += soulAmount;

        SaveDataManager.singleton.SaveFile();

        StartCoroutine(IEnShowLoot());
    }

    private void EnableDoubleButton()
    {
        // Random.Range(2, 4) sizes the array at 2 or 3. Each entry is uniform and one is picked at
        // random, so the result is still a single uniform value and the button shows with
        // probability about doubleRewardChance: about three runs in ten when it is 0.3.
        float[] chanceArray = new float[UnityEngine.Random.Range(2, 4)];

        for (int i = 0; i < chanceArray.Length; i++)
        {
            chanceArray[i] = UnityEngine.Random.Range(0f, 1f);
        }

        float finalChance = chanceArray[UnityEngine.Random.Range(0, chanceArray.Length)];
        Debug.Log(finalChance);

        doubleButton.gameObject.SetActive(finalChance <= doubleRewardChance);
    }

    /// <summary>
    /// Credits each slot's lootAmount a second time and displays twice that amount, then saves.
    /// Because lootAmount was already reduced for unlocks and scaled for gold, a new minion drop of
    /// 3 that credited 2 adds 2 more and shows x 4. The event branch adds eventLootAmount again.
    /// </summary>
    private void DoubleLoot()
    {
        AppDebug.LogError("TSAdsManager Error");
        if (!isEvent)
        {
            for (int i = 0; i < starAmount; i++)
            {
                amountText[i].text = "x " + (lootAmount[i] * 2);

                switch (droppedLoot[i].type)
                {
                    case Loot.LootType.summonerCard:

                        SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].totalCard += lootAmount[i];
                        SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].UpdateSummonerData();

                        break;
                    case Loot.LootType.MinionCard:

                        SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].minion[droppedLoot[i].minionID].totalPieces += lootAmount[i];
                        SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].UpdateSummonerData();

                        break;
                    case Loot.LootType.EnhancementCard:

                        EquippedEnhancementHolder.instance.enhancements[droppedLoot[i].enhancementID].currentPieces += lootAmount[i];

                        SaveDataManager.singleton.saveData.enhancementData[droppedLoot[i].enhancementID].unLocked = true;
                        SaveDataManager.singleton.saveData.enhancementData[droppedLoot[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[droppedLoot[i].enhancementID].currentPieces;
                        SaveDataManager.singleton.saveData.enhancementData[droppedLoot[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[droppedLoot[i].enhancementID].level;

                        break;
                    case Loot.LootType.Gold:
                        SaveDataManager.singleton.saveData.totalGold += lootAmount[i];
                        break;
                    case Loot.LootType.Soul:
                        SaveDataManager.singleton.saveData.totalSoul += lootAmount[i];
                        break;
                }
            }
        }
        else
        {
            SaveDataManager.singleton.saveData.eventCurrency[EndGameDetails.instance.currencyId] += eventLootAmount;
            amountText[1].text = "x " + (eventLootAmount * 2);
        }

        SaveDataManager.singleton.SaveFile();
    }

    public void RetryBtn()
    {
        RetryLevel();
    }

    public void returnBtn()
    {
        returnLevel();
    }

    private void RetryLevel()
    {
        //NOTE: Level selected must have in SelectedStage
        if (!SelectedStage.instance.isEvent)
        {
            // A retry spends one stamina of the current world, or of the event in the branch
            // below, and reloads the same stage scene. Without stamina it offers a diamond
            // recovery priced 1 for worlds and 3 for events; the checks for more than 0 and more
            // than 2 diamonds match what RecoverWorldStaminaYes deducts. If there are too few
            // diamonds, the out-of-stamina panel opens instead.
            if (PlayStamina.singleton.GetWorldCurrentStamina(SelectedStage.instance.selectedWorld) > 0)
            {
                PlayStamina.singleton.ConsumeWorldStamina(SelectedStage.instance.selectedWorld);

                loadScene.SetSceneToLoadName(SelectedStage.instance.stageSceneName);
                loadScene.StartLoadSceneSequence();
            }
            else if (SaveDataManager.singleton.saveData.totalDiamond > 0)
            {
                recoverStaminaPanel.SetActive(true);
                recoverDiamondConsumedValue.text = "1";
            }
            else
            {
                outOfStaminaPanel.SetActive(true);
            }
        }
        else
        {
            if (PlayStamina.singleton.GetEventCurrentStamina(SelectedStage.instance.selectedEvent) > 0)
            {
                PlayStamina.singleton.ConsumeEventStamina(SelectedStage.instance.selectedEvent);

                loadScene.SetSceneToLoadName(SelectedStage.instance.stageSceneName);
                loadScene.StartLoadSceneSequence();
            }
            else if (SaveDataManager.singleton.saveData.totalDiamond > 2)
            {
                recoverStaminaPanel.SetActive(true);
                recoverDiamondConsumedValue.text = "3";
            }
            else
            {
                outOfStaminaPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Deducts the diamonds offered by RetryLevel, restores stamina and saves. It only closes the
    /// panel, so the player must press retry again to load the stage.
    /// </summary>
    public void RecoverWorldStaminaYes()
    {
        if (!SelectedStage.instance.isEvent)
        {
            SaveDataManager.singleton.saveData.totalDiamond -= 1;
            PlayStamina.singleton.RecoverWorldStamina(SelectedStage.instance.selectedWorld);
        }
        else
        {
            SaveDataManager.singleton.saveData.totalDiamond -= 3;
            PlayStamina.singleton.RecoverEventStamina(SelectedStage.instance.selectedEvent);
        }

        SaveDataManager.singleton.SaveFile();

        recoverStaminaPanel.SetActive(false);
    }

    public void returnLevel()
    {
        Transition.SetActive(true);

        // The tutorial reports its own completion and goes to the tutorial home scene instead of
        // HomeScene.
        if (!isTutorial)
        {
            loadScene.SetSceneToLoadName(HomeScene);
            loadScene.StartLoadSceneSequence();
        }
        else
        {
            TSAnalytic.ReportLevelComplete("Tutorial_Win", 0);
            loadScene.SetSceneToLoadName("Tutorial_Home2");
            loadScene.StartLoadSceneSequence();
        }
    }

    /// <summary>
    /// Hides the double-reward button and logs an error message; nothing is credited here.
    /// </summary>
    public void BtnDoubleReward()
    {
        doubleButton.gameObject.SetActive(false);

        AppDebug.LogError("TSAdsManager Error");
    }

    /// <summary>
    /// Reveals starAmount slots in order: the star, the new or old card animation, then the loot
    /// picture and its parent, and after the finish time the amount text plus the red indicator for
    /// new cards. With showStarWaitTime 0.2, oldCardWaitTime 0.5 and oldCardFinishTime 0.3, each
    /// old-card slot takes 1.0 s after the first 0.2 s wait.
    /// </summary>
    private IEnumerator IEnShowLoot()
    {
        int i = 0;
        float waitTime = 0;
        yield return new WaitForSeconds(showStarWaitTime);

        while (i < starAmount)
        {
            stars[i].SetActive(true);
            yield return new WaitForSeconds(showStarWaitTime);

            waitTime = droppedLoot[i].isNew ? newCardWaitTime : oldCardWaitTime;

            if (droppedLoot[i].isNew)
            {
                newLoot[i].gameObject.SetActive(true);
            }
            else
            {
                oldLoot[i].gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(waitTime);
            lootPic[i].gameObject.SetActive(true);
            lootPic[i].gameObject.transform.parent.gameObject.SetActive(true);
            yield return new WaitForSeconds(droppedLoot[i].isNew ? newCardFinishTime : oldCardFinishTime);

            if (droppedLoot[i].isNew)
            {
                newLoot[i].gameObject.SetActive(false);
                newCardIndicator[i].SetActive(true);
            }
            else
            {
                oldLoot[i].gameObject.SetActive(false);
            }

            amountText[i].gameObject.SetActive(true);

            i++;
        }

        // The buttons become interactable only after the last slot is shown; the tutorial instead
        // starts its next dialogue and enables only continue.
        if (!isTutorial)
        {
            retryButton.interactable = true;
            continueButton.interactable = true;
            doubleButton.interactable = doubleButton.gameObject.activeInHierarchy;
        }
        else
        {
            StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 16", 0.2f));
            continueButton.interactable = true;
        }
    }

    private void Update()
    {
        if (runEXPAnim == true)
        {
            // Shows startExp once after runEXPAnim is set, which happens in CheckRank.
            ExpValue.text = "+ " + startExp;
            runEXPAnim = false;
        }
    }

    public void BtnTest()
    {
        testNewCard = !testNewCard;
    }


    /// <summary>
    /// Plays the reveal on all three slots with the same testNewCard choice for every slot, without
    /// stars, amounts or grants, then enables retry and continue.
    /// </summary>
    private IEnumerator IEnTestLoot()
    {
        int i = 0;

        while (i < 3)
        {
            if (testNewCard)
            {
                newLoot[i].gameObject.SetActive(true);
            }
            else
            {
                oldLoot[i].gameObject.SetActive(true);
            }

            if (testNewCard)
            {
                yield return new WaitForSeconds(newCardWaitTime);
            }
            else
            {
                yield return new WaitForSeconds(oldCardWaitTime);
            }

            lootPic[i].gameObject.SetActive(true);
            
            if (testNewCard)
            {
                yield return new WaitForSeconds(newCardFinishTime);
            }
            else
            {
                yield return new WaitForSeconds(oldCardFinishTime);
            }

            if (testNewCard)
            {
                newLoot[i].gameObject.SetActive(false);
                newCardIndicator[i].SetActive(true);
            }
            else
            {
                oldLoot[i].gameObject.SetActive(false);
            }

            i++;
        }

        retryButton.interactable = true;
        continueButton.interactable = true;
    }

    //Just testing showstar
    private IEnumerator IEnShowStar()
    {
        int i = 0;

        // Shows each star after its own wait and then runs IEnShowLoot, whose loop activates the
        // same stars again.
        while (i < starAmount)
        {
            yield return new WaitForSeconds(showStarWaitTime);
            stars[i].SetActive(true);
            i++;
        }

        StartCoroutine(IEnShowLoot());
    }
}
