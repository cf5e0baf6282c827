/*
 * Runs the home screen's reward flow. There is one server-timed chest, whose countdown and tap
 * input are polled in Update, and there are daily-quest, tutorial and premium bundles. Each grant
 * method rolls its loot and adds currencies and cards into SaveDataManager's save data and the
 * live summoner and enhancement holders. It then saves, resets currentReward to 0 and starts
 * IEnShowNextReward. Each BtnGetReward tap hides the shown step and starts the next one until the
 * sequence ends. isPremium picks between two sequences: three currencies followed by lootList, or
 * premiumLootList alone. ServerTimeGetter must already hold a server time when Awake runs;
 * otherwise Update and the timed chest do nothing for the life of this object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

using System.Collections.Generic;

/// <summary>
/// Only one instance is expected in a scene. Other classes reach it through singleton, and it in
/// turn reaches many other singletons that must already exist by the time its methods run.
/// </summary>
public class RewardManager : MonoBehaviour
{
    /// <summary>
    /// GetPremiumReward3 sets this to the summoner-card list it draws from. No other code in this
    /// class writes it.
    /// </summary>
    public List<Loot> checkLoot;

    /// <summary>
    /// Assigned in Awake, so if two instances exist, the one that wakes last replaces the other.
    /// </summary>
    public static RewardManager singleton { get; private set; }

    /// <summary>
    /// chestClickSound plays once each time the timed chest or the tutorial chest is actually
    /// opened, not when the tap only shows the watch-video panel.
    /// </summary>
    [Header("Chest and Summoner Reward")]
    [SerializeField] AudioClip chestClickSound;

    [SerializeField]
    public int summonerHourCount = 8;

    /// <summary>
    /// Together with chestRewardMinCount, this is the wait added to the current server time each
    /// time the chest is opened. With 3 and 0, a chest opened at 10:20 is ready again at 13:20.
    /// </summary>
    [SerializeField]
    public int chestRewardHourCount = 3;

    /// <summary>
    /// Each currency is Random.Range(baseMin, baseMax), whose upper bound is exclusive, plus
    /// (summonerUnlocked - 1) times its Inc value. See the worked gold example in
    /// GetRewardAndCountDown.
    /// </summary>
    [Header("Chest reward amount")]
    [SerializeField] int baseMinGold;
    [SerializeField] int baseMaxGold;
    [SerializeField] int goldInc;

    [SerializeField] int baseMinSoul;
    [SerializeField] int baseMaxSoul;
    [SerializeField] int soulInc;

    [SerializeField] int baseMinDiamond;
    [SerializeField] int baseMaxDiamond;
    [SerializeField] int diamondInc;
    /// <summary>
    /// Cards for a normal, non-premium reveal. Each chest, tutorial or quest grant replaces the
    /// array: chests and the tutorial always fill two entries, and quests fill one entry per
    /// distinct card drawn.
    /// </summary>
    Loot[] lootList = new Loot[2];

    /// <summary>
    /// Cards for a premium reveal, in display order. IEnShowNextReward and BtnGetReward index it by
    /// currentReward, so its length sets how many taps the premium reveal takes.
    /// </summary>
    List<Loot> premiumLootList = new List<Loot>();
    /// <summary>
    /// Only colliders on these layers can be hit by the tap raycast in Update.
    /// </summary>
    [SerializeField] LayerMask rayCastMask;

    /// <summary>
    /// Minutes added to summonerHourCount, or to chestRewardHourCount in the case of
    /// chestRewardMinCount. Unity serializes these public fields even without the attribute.
    /// </summary>
    [SerializeField]
    public int summonerMinCount;
    [SerializeField]
    public int chestRewardMinCount;

    /// <summary>
    /// Server time at which the chest opens. Start loads it from saveData.chestRewardTime, and each
    /// later change writes both this field and the save entry so they stay equal.
    /// </summary>
    DateTime chestRewardReadyTime;

    /// <summary>
    /// ReduceChestTime restarts the video cooldown at chestVideoCd hours and minutes from now, and
    /// moves the chest ready time earlier by chestVideoReduce hours and minutes.
    /// </summary>
    [SerializeField]
    public int chestVideoCdHour = 3;
    [SerializeField]
    public int chestVideoCdMin;
    [SerializeField]
    public int chestVideoReduceHour = 2;
    [SerializeField]
    public int chestVideoReduceMin;

    /// <summary>
    /// Server time after which the watch-video option becomes available again. It is loaded from
    /// save in Start and rewritten by ReduceChestTime.
    /// </summary>
    DateTime chestVideoReadyTime;

    AudioSource audioSource;

    /// <summary>
    /// Despite being public and serialized, Start and SetCurrentChest overwrite this with the timer
    /// text of the current chest. Any value set in the inspector is therefore replaced.
    /// </summary>
    [SerializeField]
    public Text chestTimer;
    [SerializeField]
    RewardObjectBehaviour[] chests;
    [SerializeField]
    GameObject watchVideoPanel;
    [SerializeField]
    Text watchVideoCurrentTimeText;
    [SerializeField]
    Button watchVideoButton;

    /// <summary>
    /// Flag and countdown, in seconds, for IEnWaitAndSaveFile. pendingTime starts at 3 and is
    /// lowered by frame time until the save runs.
    /// </summary>
    bool savePending;
    float pendingTime;

    /// <summary>
    /// Slot 0 of these arrays is the new-card display, shown after newCardEffect. Slot 1 is the
    /// display for cards the player already owned.
    /// </summary>
    [Header("Loot Panel")]
    [SerializeField]
    Text[] lootAmountText;
    [SerializeField]
    GameObject[] showLootGO;
    [SerializeField]
    Image[] lootPic;
    /// <summary>
    /// Seconds that newCardEffect plays before the slot-0 card panel appears.
    /// </summary>
    [SerializeField]
    float newCardShowTime;
    [SerializeField]
    GameObject newCardEffect;
    [SerializeField]
    Sprite goldSprite, soulSprite, diamondSprite;
    [SerializeField]
    Image resourceButton, resourceHolder;
    /// <summary>
    /// Pools looked up by name in Start. BtnGetReward and GetDiamondReward spawn flying currency
    /// objects from them.
    /// </summary>
    UIPool goldPool, soulPool, diamondPool;

    [Header("Variable for Pool")]
    [SerializeField] RectTransform goldPos, goldTextPos;
    [SerializeField] RectTransform soulPos, soulTextPos;
    [SerializeField] RectTransform diamondPos, diamondTextPos;
    [SerializeField] Color goldTextColor, soulTextColor, diamondTextColor;
    /// <summary>
    /// The _y material marks the chest as ready to open, and _n marks it as waiting. Update,
    /// SetCurrentChest, ReadyChest and the grant methods swap between them.
    /// </summary>
    [SerializeField] Material chestOutline_y,chestOutline_n;
    /// <summary>
    /// Indexed directly by PlayResourceGetSound, so callers must pass an index within the array.
    /// </summary>
    [SerializeField] AudioClip[] resourceAddedSound;

    Renderer chestRenderer;
    /// <summary>
    /// Max values here are used with +1 in Random.Range, so both bounds are inclusive. With the
    /// defaults, chest 1 gives 1 to 3 distinct minion cards.
    /// </summary>
    [Header("Variable for IAP Chest")]
    [SerializeField]
    int chest1MinMinion = 1;
    [SerializeField]
    int chest1MaxMinion = 3;
    [SerializeField]
    int chest2MaxSummoner = 2;
    [SerializeField]
    int chest2MinMinion = 3;
    [SerializeField]
    int chest2MaxMinion = 5;
    [SerializeField]
    int chest3MaxSummoner = 3;
    [SerializeField]
    int chest3MinMinion = 5;
    [SerializeField]
    int chest3MaxMinion = 8;

    /// <summary>
    /// Quest currencies are fixed amounts. The card counts come from Random.Range(Min, Max) without
    /// +1, so Max is exclusive: quest 1 gives 3 or 4 draws and quest 2 always gives 2.
    /// </summary>
    [Header("Variable for Daily Quest Reward")]
    [SerializeField]
    int quest1Gold = 1000;
    [SerializeField]
    int quest1Diamond = 3;
    [SerializeField]
    int quest1Soul = 30;
    [SerializeField]
    int quest1MinCard = 3;
    [SerializeField]
    int quest1MaxCard = 5;
    [SerializeField]
    int quest2Gold = 2000;
    [SerializeField]
    int quest2Diamond = 4;
    [SerializeField]
    int quest2Soul = 60;
    [SerializeField]
    int quest2MinCard = 2;
    [SerializeField]
    int quest2MaxCard = 3;

    /// <summary>
    /// Index of the reveal step now on screen. Every grant sets it to 0, and each BtnGetReward call
    /// increments it before closing the step.
    /// </summary>
    int currentReward;

    /// <summary>
    /// The amount of each loot entry as rolled, recorded before any card is spent on unlocking. The
    /// reveal therefore shows "x 3" even when only 2 pieces were added.
    /// </summary>
    List<int> lootAmount;

    /// <summary>
    /// Currency amounts from the latest normal grant. BtnGetReward spends them in steps 0 to 2 when
    /// it activates the flying objects.
    /// </summary>
    int rewardGold;
    int rewardSoul;
    int rewardDiamond;
    /// <summary>
    /// Chooses which sequence the reveal walks. False means three currency steps and then lootList;
    /// true means premiumLootList only.
    /// </summary>
    bool isPremium;

    /// <summary>
    /// The chest whose renderer and timer text show the shared countdown. The ready state and ready
    /// time belong to this class, not to the chest.
    /// </summary>
    RewardObjectBehaviour currentChest;
    /// <summary>
    /// chestRewardReady and chestVideoReady latch to true when Update sees their times pass, and
    /// they stop the per-frame check. showingReward blocks a new timed-chest opening while a normal
    /// reveal runs.
    /// </summary>
    bool chestRewardReady;
    bool chestVideoReady;
    bool showingReward;

    /// <summary>
    /// Read once in Awake from ServerTimeGetter. Nothing in this class sets it later.
    /// </summary>
    public bool canGetServerTime { get; private set; }

    /// <summary>
    /// Written by Update while the video is not ready. GetRewardAndCountDown reads the last value
    /// to fill the watch-video panel.
    /// </summary>
    TimeSpan remainingVideoTime;
    string videoReadyStr = string.Empty;

    /// <summary>
    /// Needs ServerTimeGetter.singleton to exist already, because its flag is read here and not
    /// checked again.
    /// </summary>
    void Awake()
    {
        singleton = this;
        audioSource = GetComponent<AudioSource>();
        canGetServerTime = ServerTimeGetter.singleton.serverTimeReceived;
    }

    void Start()
    {
        // Starts on the first chest. SetCurrentChest can switch to another one later, and that
        // chest inherits the same readiness.
        currentChest = chests[0];
        chestRenderer = currentChest.GetComponent<Renderer>();
        chestRenderer.material = chestOutline_n;
        chestTimer = currentChest.timerText;
        // Both times come from the save, so countdowns continue across sessions using server time
        // rather than device time.
        chestRewardReadyTime = SaveDataManager.singleton.saveData.chestRewardTime.ToSystemTime();
        chestVideoReadyTime = SaveDataManager.singleton.saveData.chestVideoReadyTime.ToSystemTime();
        goldPool = UIPoolManager.singleton.GetPool("Gold");
        soulPool = UIPoolManager.singleton.GetPool("Soul");
        diamondPool = UIPoolManager.singleton.GetPool("Diamond");
        // Starting at false makes the first Update compare the saved ready time with the server
        // time, then either show "OPEN" or draw the countdown.
        chestRewardReady = false;
    }

    void Update()
    {
        // Without a server time, taps, the video cooldown and the chest countdown are all skipped.
        if (!canGetServerTime) { return; }

        
        // Only a single-finger touch in its Began phase counts, so multi-touch gestures and held
        // fingers never open a chest.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                RaycastHit hit;

                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                // Casts up to 1000 units along the camera ray against rayCastMask. Only a collider
                // tagged RewardObject forwards the tap to its RewardObjectBehaviour.
                if (Physics.Raycast(ray,out hit, 1000.0f,rayCastMask))
                {
                    if (hit.collider.CompareTag("RewardObject"))
                    {
                        hit.collider.GetComponent<RewardObjectBehaviour>().OnTab();
                    }
                }
            }
        }

        // Once chestVideoReady is true, this block stops running until ReduceChestTime sets the
        // flag back to false. remainingVideoTime then keeps its last value.
        if (!chestVideoReady)
        {
            remainingVideoTime = chestVideoReadyTime - ServerTimeGetter.singleton.GetCurrentDateTime();

            // TimeSpan components share the sign of the whole span. At -00:00:05 every component
            // is 0 or less, so the video becomes ready; at 00:01:00 Minutes is 1, so it does not.
            if (remainingVideoTime.Hours <= 0 && remainingVideoTime.Minutes <= 0 && remainingVideoTime.Seconds <= 0)
            {
                chestVideoReady = true;
            }
        }

        if (!chestRewardReady)
        {
            TimeSpan remainTime = chestRewardReadyTime - ServerTimeGetter.singleton.GetCurrentDateTime();

            // Ready once no component is positive. Milliseconds are ignored, so a span of 0.4
            // seconds already counts as done.
            if (remainTime.Days <= 0 && remainTime.Hours <= 0 && remainTime.Minutes <= 0 && remainTime.Seconds <= 0)
            {
                // Latching chestRewardReady stops this block from running, so the text stays
                // "OPEN" and the ready material stays until the chest is opened.
                chestTimer.text = "OPEN";
                chestRewardReady = true;
                chestRenderer.material = chestOutline_y;
            }
            else
            {
                // Rounds the remaining time up to the next minute. For 2:59:30, the minute becomes
                // 59 + 1 = 60, which carries to 3 hours and 0 minutes, so the timer shows "3:00"
                // rather than "2:59".
                int hour = remainTime.Hours;
                int minute = remainTime.Minutes;
                minute += 1;
                if (minute >= 60)
                {
                    minute -= 60;
                    hour += 1;

                }
                // Minutes are always two digits and hours are not padded, giving text such as
                // "0:07" or "12:30".
                string s = hour.ToString() + ":" + minute.ToString("00");
                chestTimer.text = s;
            }
        }
    }

    /// <summary>
    /// Adds whole hours and minutes with seconds set to 0. For example, 10:20 advanced by (3, 0)
    /// gives 13:20.
    /// </summary>
    public DateTime GetAdvanceTime(DateTime _time, int _hour, int _minute)
    {
        DateTime advanceTime = _time.Add(new TimeSpan(_hour, _minute, 0));
        return advanceTime;
    }

    /// <summary>
    /// Subtracts hours and minutes with days and seconds at 0. For example, 15:00 reduced by (2,
    /// 30) gives 12:30.
    /// </summary>
    public DateTime GetReducedTime(DateTime _time, int _hour, int _minute)
    {
        DateTime reduceTime = _time.Subtract(new TimeSpan(0, _hour, _minute, 0));
        return reduceTime;
    }

    /// <summary>
    /// Moves the shared chest state onto chests[_index]. The new chest shows "OPEN" and the ready
    /// material if the timer already finished; otherwise Update writes its countdown on the next
    /// frame.
    /// </summary>
    public void SetCurrentChest(int _index)
    {
        currentChest = chests[_index];
        chestRenderer = currentChest.GetComponent<Renderer>();
        chestTimer = currentChest.timerText;
        if (chestRewardReady)
        {
            chestTimer.text = "OPEN";
        }
        // Also resets the material on the newly chosen chest. The previous chest keeps whatever
        // material it had.
        chestRenderer.material = chestRewardReady ? chestOutline_y : chestOutline_n;
    }

    /// <summary>
    /// Entry point for tapping the timed chest. If the chest is not ready, it only opens the
    /// watch-video panel. If it is ready, it grants two random cards and three scaled currencies,
    /// restarts the timer and begins the reveal.
    /// </summary>
    public void GetRewardAndCountDown()
    {
        if (!canGetServerTime) { return; }

        // While a normal reveal is still on screen, further chest taps are ignored. BtnGetReward
        // clears the flag only after the last card is closed.
        if (showingReward)
        {
            return;
        }

        if (!chestRewardReady)
        {
            if (!chestVideoReady)
            {
                // Uses remainingVideoTime as last computed in Update, with hours unpadded and
                // minutes padded, for example "1:05".
                watchVideoCurrentTimeText.text = remainingVideoTime.Hours.ToString() + ":" + remainingVideoTime.Minutes.ToString("00");
            }
            else
            {
                watchVideoCurrentTimeText.text = "Ready";
                AppDebug.LogError("TSAdsManager Error");
            }
            // The video button can only be pressed when the cooldown has passed. The panel itself
            // opens in both cases.
            watchVideoButton.interactable = chestVideoReady;
            watchVideoPanel.SetActive(true);
            return;
        }
        audioSource.PlayOneShot(chestClickSound);
        isPremium = false;
        chestRenderer.material = chestOutline_n;

        // Cleared before the new time is stored so that Update switches back to counting down on
        // the next frame.
        chestRewardReady = false;

        // The next ready time counts from the current server time, not from the previous ready
        // time. Opening late therefore does not shorten the next wait.
        SaveDataManager.singleton.saveData.chestRewardTime.FromSystemTime(GetAdvanceTime(ServerTimeGetter.singleton.GetCurrentDateTime(), chestRewardHourCount, chestRewardMinCount));
        chestRewardReadyTime = SaveDataManager.singleton.saveData.chestRewardTime.ToSystemTime();

        // Zero-based count of unlocked summoners, used to scale every currency. If one summoner is
        // unlocked, no bonus is added.
        int playerIndex = SaveDataManager.singleton.saveData.summonerUnlocked - 1;
        int worldIndex = 0;
        // Counts only the unbroken run of unlocked worlds from the start. For example, [true,
        // true, false, true] gives worldIndex 2, and that value is passed to DropRandomLoot.
        for(int i = 0; i < SaveDataManager.singleton.saveData.worldUnlocked.Length; i++)
        {
            if (SaveDataManager.singleton.saveData.worldUnlocked[i])
            {
                worldIndex++;
            }
            else
            {
                break;
            }
        }

        // Chest rewards always have exactly two cards, which matches the two lootAmountText and
        // lootPic slots filled below.
        lootList = new Loot[2];
        lootList[0] = LootTable.singleton.DropRandomLoot(worldIndex);
        lootList[1] = LootTable.singleton.DropRandomLoot(worldIndex);

        // Random.Range excludes its upper bound. With min 100, max 200, goldInc 50 and
        // summonerUnlocked 3, gold is 100 to 199 plus 2 × 50, so 200 to 299.
        rewardGold = Random.Range(baseMinGold, baseMaxGold);
        rewardGold += playerIndex * goldInc;
        SaveDataManager.singleton.saveData.totalGold += rewardGold;

        // Set before the reveal starts so that GetRewardAndCountDown refuses new openings until
        // BtnGetReward reaches the end of the normal sequence.
        showingReward = true;

        rewardSoul = Random.Range(baseMinSoul, baseMaxSoul);
        rewardSoul += playerIndex * soulInc;
        SaveDataManager.singleton.saveData.totalSoul += rewardSoul;

        rewardDiamond = Random.Range(baseMinDiamond, baseMaxDiamond);
        rewardDiamond += playerIndex * diamondInc;
        SaveDataManager.singleton.saveData.totalDiamond += rewardDiamond;

        lootAmount = new List<int>();
        lootAmount.Clear();

        // Both display slots are pre-filled here. IEnShowNextReward writes the sprite and amount
        // again when it shows each card.
        for (int i = 0; i < 2; i++)
        {
            // Recorded before the unlock step below can lower amount, so the reveal shows the
            // rolled count.
            lootAmount.Add(lootList[i].amount);
            lootAmountText[i].text = "x " + lootList[i].amount.ToString();
            lootPic[i].sprite = lootList[i].lootSprite;

            switch (lootList[i].type)
            {
                // For a locked summoner, one card of the drop is spent to unlock it. The
                // summoner's save start time is set three hours before the current server time,
                // and the entry is flagged isNew so that it is shown with the new-card effect.
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[lootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[lootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[lootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        lootList[i].amount -= 1;
                        lootList[i].isNew = true;
                        MenuUiManager.singleton.CheckThroneSummonerState();
                    }
                    // Adds what is left after any unlock. A drop of 1 for a locked summoner
                    // unlocks it and adds 0 cards.
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].totalCard += lootList[i].amount;
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].UpdateSummonerData();
                    break;
                // Same rule for minions. A drop of 3 for a locked minion unlocks it, adds 2 to
                // totalPieces, and still shows "x 3".
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].unlocked)
                    {
                        lootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].unlocked = true;
                        lootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].totalPieces += lootList[i].amount;
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].UpdateSummonerData();
                    break;
                // For a locked enhancement, one piece is spent and LevelUp is called instead of
                // setting isUnlocked directly. The rest is then added to currentPieces.
                case Loot.LootType.EnhancementCard:
                    if(!EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].isUnlocked)
                    {
                        lootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].LevelUp();
                        lootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].currentPieces += lootList[i].amount;
                    // Copies the holder's live piece count and level into the save entry by
                    // assignment, not addition, so the save always matches the holder after this
                    // case.
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        // Everything is saved before the reveal starts, so closing the game during the animation
        // keeps the reward.
        SaveDataManager.singleton.SaveFile();
        currentReward = 0;
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// Grants quest _quest's fixed currencies and a random set of cards, then runs the same normal
    /// reveal as a chest. _quest 0 selects the quest 1 settings, and any other value selects quest
    /// 2.
    /// </summary>
    public void GetDailyQuestReward(int _quest)
    {
        isPremium = false;
        rewardGold = _quest == 0 ? quest1Gold : quest2Gold;
        SaveDataManager.singleton.saveData.totalGold += rewardGold;

        // Puts the reveal into the normal three-currency sequence and blocks chest openings until
        // it ends.
        showingReward = true;

        rewardSoul = _quest == 0 ? quest1Soul : quest2Soul;
        SaveDataManager.singleton.saveData.totalSoul += rewardSoul;

        rewardDiamond = _quest == 0 ? quest1Diamond : quest2Diamond;
        SaveDataManager.singleton.saveData.totalDiamond += rewardDiamond;

        lootAmount = new List<int>();
        lootAmount.Clear();

        if (_quest == 0)
        {
            // quest1MaxCard is exclusive here, so the defaults 3 and 5 give 3 or 4 draws.
            int num = Random.Range(quest1MinCard, quest1MaxCard);
            List<Loot> temp = new List<Loot>();
            List<Loot> cList = LootTable.singleton.GetMLootList(3);
            List<int> ids = new List<int>();
            List<int> amounts = new List<int>();
            // Draws with replacement and merges repeats. Draws 2, 5, 2 give ids [2, 5] and amounts
            // [2, 1], so two distinct cards are shown, the first as "x 2".
            for (int i = 0; i < num; i++)
            {
                int rng = Random.Range(0, cList.Count);
                if (ids.Count > 0)
                {
                    if (ids.Contains(rng))
                    {
                        amounts[ids.IndexOf(rng)]++;
                        continue;
                    }
                }
                ids.Add(rng);
                amounts.Add(1);
            }
            // Builds one Loot per distinct index, in order of first draw, with the merged count as
            // its amount.
            for (int i = 0; i < ids.Count; i++)
            {
                Loot l = new Loot(cList[ids[i]]);
                l.amount = amounts[i];
                temp.Add(l);
            }
            lootList = temp.ToArray();
        }
        else
        {
            // With defaults 2 and 3, this is always 2 draws from the summoner-card list, which may
            // merge into one entry of 2.
            int num = Random.Range(quest2MinCard, quest2MaxCard);
            List<Loot> temp = new List<Loot>();
            List<Loot> cList = LootTable.singleton.GetSLootList(3);
            List<int> ids = new List<int>();
            List<int> amounts = new List<int>();
            for (int i = 0; i < num; i++)
            {
                int rng = Random.Range(0, cList.Count);
                if (ids.Count > 0)
                {
                    if (ids.Contains(rng))
                    {
                        amounts[ids.IndexOf(rng)]++;
                        continue;
                    }
                }
                ids.Add(rng);
                amounts.Add(1);
            }
            for (int i = 0; i < ids.Count; i++)
            {
                Loot l = new Loot(cList[ids[i]]);
                l.amount = amounts[i];
                temp.Add(l);
            }
            lootList = temp.ToArray();
        }

        // Same unlock-then-add rules as the chest path, run once per merged card instead of over
        // two fixed slots.
        for (int i = 0; i < lootList.Length; i++)
        {
            lootAmount.Add(lootList[i].amount);

            switch (lootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[lootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[lootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[lootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        lootList[i].amount -= 1;
                        lootList[i].isNew = true;
                        MenuUiManager.singleton.CheckThroneSummonerState();
                    }
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].totalCard += lootList[i].amount;
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].unlocked)
                    {
                        lootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].unlocked = true;
                        lootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].totalPieces += lootList[i].amount;
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].isUnlocked)
                    {
                        lootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].LevelUp();
                        lootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].currentPieces += lootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        // Saves before the reveal, as in the chest path.
        SaveDataManager.singleton.SaveFile();
        currentReward = 0;
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// Tutorial version of opening the chest. It is gated by the current chest's own rewardReady
    /// flag, which ReadyChest sets, instead of the server-timed readiness.
    /// </summary>
    public void GetTutorialRewardAndCountDown()
    {
        if (!currentChest.rewardReady)
        {
            return;
        }

        audioSource.PlayOneShot(chestClickSound);
        Home2TutorialManager.singleton.DisableChestIndicator();
        isPremium = false;
        chestRenderer.material = chestOutline_n;
        // The server timer is still restarted below, so after the tutorial the normal chest counts
        // down from this moment.
        currentChest.rewardReady = false;
        SaveDataManager.singleton.saveData.chestRewardTime.FromSystemTime(GetAdvanceTime(ServerTimeGetter.singleton.GetCurrentDateTime(), chestRewardHourCount, chestRewardMinCount));
        chestRewardReadyTime = SaveDataManager.singleton.saveData.chestRewardTime.ToSystemTime();

        // Computed in the same way as in the chest path, but the tutorial amounts below do not use
        // it.
        int playerIndex = SaveDataManager.singleton.saveData.summonerUnlocked - 1;

        lootList = new Loot[2];
        // Picks two fixed, adjacent minion cards for the tutorial summoner. If currentSummoner is
        // 2, they are entries 6 and 7 of world 0's minionCardLoot.
        lootList[0] = LootTable.singleton.worldList[0].minionCardLoot[Home2TutorialManager.singleton.currentSummoner * 3];
        lootList[1] = LootTable.singleton.worldList[0].minionCardLoot[Home2TutorialManager.singleton.currentSummoner * 3 + 1];

        // The currency amounts come from the tutorial manager instead of the random ranges.
        rewardGold = Home2TutorialManager.singleton.chestGold;
        SaveDataManager.singleton.saveData.totalGold += rewardGold;

        rewardSoul = Home2TutorialManager.singleton.chestSoul;
        SaveDataManager.singleton.saveData.totalSoul += rewardSoul;

        rewardDiamond = Home2TutorialManager.singleton.chestDiamond;
        SaveDataManager.singleton.saveData.totalDiamond += rewardDiamond;

        lootAmount = new List<int>();
        lootAmount.Clear();

        // Same two-slot fill and unlock rules as the chest path.
        for (int i = 0; i < 2; i++)
        {
            lootAmount.Add(lootList[i].amount);
            lootAmountText[i].text = "x " + lootList[i].amount.ToString();
            lootPic[i].sprite = lootList[i].lootSprite;

            switch (lootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[lootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[lootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[lootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        lootList[i].amount -= 1;
                        lootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].totalCard += lootList[i].amount;
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].unlocked)
                    {
                        lootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].unlocked = true;
                        lootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].minion[lootList[i].minionID].totalPieces += lootList[i].amount;
                    SummonerManager.singleton.summonerList[lootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].isUnlocked)
                    {
                        lootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].LevelUp();
                        lootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].currentPieces += lootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[lootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[lootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        // StartCoroutine runs only until the reveal's first 0.25-second wait, so the save below
        // still happens before anything is shown.
        currentReward = 0;
        StartCoroutine(IEnShowNextReward());
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Tutorial premium purchase. It removes 8 diamonds directly, shows the spend text, and grants
    /// five random single minion cards from world 0 as a premium reveal of five steps.
    /// </summary>
    public void GetPremiumTutorialReward()
    {
        SaveDataManager.singleton.saveData.totalDiamond -= 8;
        SpawnSpendDiamondText(8);

        isPremium = true;

        // The existing list is cleared here rather than replaced, unlike in the other premium
        // methods.
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();

        // Five independent draws with replacement, so the same card can appear as several separate
        // steps.
        for (int i = 0; i < 5; i++)
        {
            int rng = Random.Range(0, LootTable.singleton.worldList[0].minionCardLoot.Length);
            premiumLootList.Add(LootTable.singleton.worldList[0].minionCardLoot[rng]);
            // Each step is set to 1. If the minion is locked, the unlock spends that card, 0
            // pieces are added, and the reveal still shows "x 1" with the new-card effect.
            premiumLootList[i].amount = 1;

            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        currentReward = 0;
        SaveDataManager.singleton.SaveFile();
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// Premium bundle of _numberOfLoots single-card draws from LootTable list 3. Repeated draws are
    /// combined into one entry per card before unlocking and reveal.
    /// </summary>
    public void GetPremiumReward(int _numberOfLoots)
    {
        isPremium = true;

        premiumLootList = new List<Loot>();
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();
        List<Loot> list = LootTable.singleton.GetLootList(3);
        // One counter per entry of the list. Each draw increments the counter of the index drawn.
        int[] loots = new int[list.Count];

        // For example, 4 draws of 1, 1, 0, 2 on a three-entry list give counters [1, 2, 1].
        for (int i = 0; i < _numberOfLoots; i++)
        {
            int rng = Random.Range(0, list.Count);
            loots[rng]++;
        }

        // Entries are added in list order, not draw order, and each one's amount is set to its
        // counter. Entries with 0 draws are skipped.
        for (int i = 0; i < loots.Length; i++)
        {
            if (loots[i] > 0)
            {
                premiumLootList.Add(list[i]);
                premiumLootList[premiumLootList.Count - 1].amount = loots[i];
            }
        }

        for (int i = 0; i < premiumLootList.Count; i++)
        {
            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        SaveDataManager.singleton.SaveFile();

        currentReward = 0;
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// Premium reveal for a loot set the caller builds. Each entry is unlocked and added using the
    /// amount already on it.
    /// </summary>
    public void GetPremiumReward(Loot[] loots)
    {
        isPremium = true;

        premiumLootList = new List<Loot>();
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();
        List<Loot> list = LootTable.singleton.GetLootList(3);
        int[] _loots = new int[list.Count];

        // The caller's Loot objects are put directly in the reveal list. The unlock step below
        // lowers amount and sets isNew on those same objects.
        premiumLootList.AddRange(loots);

        for (int i = 0; i < premiumLootList.Count; i++)
        {
            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        SaveDataManager.singleton.SaveFile();

        currentReward = 0;
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// IAP chest 1. It grants five cards in total: either 0 or 1 summoner card, and the rest spread
    /// over chest1MinMinion to chest1MaxMinion distinct minion cards, followed by the unlock pass
    /// and the premium reveal.
    /// </summary>
    public void GetPremiumReward1()
    {
        isPremium = true;

        premiumLootList = new List<Loot>();
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();

        List<Loot> list = LootTable.singleton.GetSLootList(3);
        List<Loot> list2 = LootTable.singleton.GetMLootList(3);

        // 0 or 1, since the upper bound is exclusive. The value is both the chance flag and the
        // summoner card amount.
        int randomSummoner = Random.Range(0, 2);
        int[] _loots = new int[list2.Count];
        int summonerIndex = 0;
        // +1 makes chest1MaxMinion inclusive, so the defaults give 1, 2 or 3 different minions.
        int numberOfMinionLoot = Random.Range(chest1MinMinion, chest1MaxMinion + 1);
        int[] minionIndex = new int[numberOfMinionLoot];
        int[] minionAmount = new int[numberOfMinionLoot];

        if (randomSummoner == 1)
        {
            summonerIndex = Random.Range(0, list.Count);

        }

        List<int> check = new List<int>();
        // Rerolls until the index is unused. list2 must hold at least numberOfMinionLoot entries,
        // or this loop cannot finish.
        for (int i = 0; i < numberOfMinionLoot; i++)
        {
            int rng = Random.Range(0, list2.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list2.Count);
                }
            }
            check.Add(rng);
            minionIndex[i] = rng;
        }

        // The cards left for minions after the summoner card. With randomSummoner 1 and 2 minions,
        // loot is 4; each minion starts at 1, and the 2 extra go to random minions, so the total
        // is 1 + 4 = 5.
        int loot = (5 - randomSummoner);
        for (int i = 0; i < minionAmount.Length; i++)
        {
            minionAmount[i] = 1;
        }
        loot -= numberOfMinionLoot;
        while (loot > 0)
        {
            int rng = Random.Range(0, minionAmount.Length);
            minionAmount[rng]++;
            loot--;
        }

        // The summoner card comes first in the reveal, followed by the minions in pick order.
        if (randomSummoner != 0)
        {
            Loot tempSum = new Loot(list[summonerIndex]);
            tempSum.amount = randomSummoner;
            premiumLootList.Add(tempSum);
        }

        for(int i = 0; i < numberOfMinionLoot; i++)
        {
            Loot tempMinion = new Loot(list2[minionIndex[i]]);
            tempMinion.amount = minionAmount[i];
            premiumLootList.Add(tempMinion);
        }

        for (int i = 0; i < premiumLootList.Count; i++)
        {
            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        currentReward = 0;
        SaveDataManager.singleton.SaveFile();
        SaveDataManager.singleton.SaveFile();
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// IAP chest 2. It grants distinct summoner cards, distinct minion cards and one random
    /// enhancement card. The total is 15 when the summoner count matches minimumNumber, then comes
    /// the unlock pass and the premium reveal.
    /// </summary>
    public void GetPremiumReward2()
    {
        isPremium = true;

        premiumLootList = new List<Loot>();
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();

        List<Loot> list = LootTable.singleton.GetSLootList(3);
        List<Loot> list2 = LootTable.singleton.GetMLootList(3);
        List<Loot> list3 = LootTable.singleton.GetELootList(3);

        // Random.Range(1, 3) gives 1 or 2. This is the target number of summoner cards.
        int minimumNumber = Random.Range(1, 3);
        int[] _loots = new int[list2.Count];
        int numberOfMinionLoot = Random.Range(chest2MinMinion, chest2MaxMinion + 1);
        // With minimumNumber 1 there is one summoner. Otherwise the count is 1 to
        // chest2MaxSummoner inclusive, which is 1 or 2 with the defaults.
        int numberOfSummonerLoot = minimumNumber == 1 ? 1 : Random.Range(1, chest2MaxSummoner + 1);
        int[] minionIndex = new int[numberOfMinionLoot];
        int[] minionAmount = new int[numberOfMinionLoot];
        int[] summonerIndex = new int[numberOfSummonerLoot];
        int[] summonerAmount = new int[numberOfSummonerLoot];
        
        

        List<int> check = new List<int>();

        // Distinct summoner indices. The list must be at least as long as numberOfSummonerLoot for
        // the reroll loop to end.
        for (int i = 0; i < numberOfSummonerLoot; i++)
        {
            int rng = Random.Range(0, list.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list.Count);
                }
            }
            check.Add(rng);
            summonerIndex[i] = rng;
        }

        check = new List<int>();
        check.Clear();

        for (int i = 0; i < numberOfMinionLoot; i++)
        {
            int rng = Random.Range(0, list2.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list2.Count);
                }
            }
            check.Add(rng);
            minionIndex[i] = rng;
        }

        // Cards left for minions after minimumNumber summoner cards and the one enhancement card.
        // With minimumNumber 2 it is 15 - 2 - 1 = 12.
        int loot = (15 - minimumNumber - 1);
        for(int i = 0; i < summonerAmount.Length; i++)
        {
            summonerAmount[i] = 1;
        }
        // Each summoner starts at 1, and any shortfall up to minimumNumber goes to random
        // summoners. With target 2 and one summoner, that summoner gets 2. With target 1, or two
        // summoners for target 2, nothing is added.
        minimumNumber -= numberOfSummonerLoot;
        while(minimumNumber > 0)
        {
            int rng = Random.Range(0, summonerAmount.Length);
            summonerAmount[rng]++;
            minimumNumber--;
        }
        for (int i = 0; i < minionAmount.Length; i++)
        {
            minionAmount[i] = 1;
        }
        // With loot 12 and 4 minions, each minion starts at 1 and 8 more are spread at random, so
        // the minions total 12.
        loot -= numberOfMinionLoot;
        while (loot > 0)
        {
            int rng = Random.Range(0, minionAmount.Length);
            minionAmount[rng]++;
            loot--;
        }


        for(int i = 0; i < numberOfSummonerLoot; i++)
        {
            Loot tempSum = new Loot(list[summonerIndex[i]]);
            tempSum.amount = summonerAmount[i];
            premiumLootList.Add(tempSum);
        }

        for(int i = 0; i < numberOfMinionLoot; i++)
        {
            Loot tempMinion = new Loot(list2[minionIndex[i]]);
            tempMinion.amount = minionAmount[i];
            premiumLootList.Add(tempMinion);
        }

        // One enhancement card from list3, always of amount 1. The Debug.Log only prints its name
        // and enhancementID.
        Loot tempEnha = new Loot(list3[Random.Range(0, list3.Count)]);
        UnityEngine.Debug.Log(tempEnha.name + "[" + tempEnha.enhancementID + "]");
        tempEnha.amount = 1;
        premiumLootList.Add(tempEnha);

        for (int i = 0; i < premiumLootList.Count; i++)
        {
            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        currentReward = 0;
        SaveDataManager.singleton.SaveFile();
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// IAP chest 3. It grants distinct summoner cards, distinct minion cards and two enhancement
    /// pieces. The total is 30 when the summoner count does not exceed minimumNumber, then comes
    /// the unlock pass and the premium reveal.
    /// </summary>
    public void GetPremiumReward3()
    {
        isPremium = true;

        premiumLootList = new List<Loot>();
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();

        List<Loot> list = LootTable.singleton.GetSLootList(3);
        List<Loot> list2 = LootTable.singleton.GetMLootList(3);
        List<Loot> list3 = LootTable.singleton.GetELootList(3);

        // Random.Range(2, 6) gives a summoner card target of 2 to 5.
        int minimumNumber = Random.Range(2, 6);
        int[] _loots = new int[list2.Count];
        int numberOfMinionLoot = Random.Range(chest3MinMinion, chest3MaxMinion + 1);
        // minimumNumber here is never 1, so the count always comes from Random.Range(2,
        // chest3MaxSummoner + 1), which is 2 or 3 with the defaults.
        int numberOfSummonerLoot = minimumNumber == 1 ? 1 : Random.Range(2, chest3MaxSummoner + 1);
        int[] minionIndex = new int[numberOfMinionLoot];
        int[] minionAmount = new int[numberOfMinionLoot];
        int[] summonerIndex = new int[numberOfSummonerLoot];
        int[] summonerAmount = new int[numberOfSummonerLoot];
        int[] enhaIndex = new int[2];
        int[] enhaAmount = new int[2];
        checkLoot = list;
        

        List<int> check = new List<int>();

        for (int i = 0; i < numberOfSummonerLoot; i++)
        {
            int rng = Random.Range(0, list.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list.Count);
                }
            }
            check.Add(rng);
            summonerIndex[i] = rng;
        }

        check = new List<int>();
        check.Clear();

        for (int i = 0; i < numberOfMinionLoot; i++)
        {
            int rng = Random.Range(0, list2.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list2.Count);
                }
            }
            check.Add(rng);
            minionIndex[i] = rng;
        }

        // Two independent enhancement picks, which may be the same index.
        for (int i = 0; i < 2; i++)
        {

            int rng2 = Random.Range(0, list3.Count);

            enhaIndex[i] = rng2;
        }
        // Cards left for minions after minimumNumber summoner cards and the two enhancement
        // pieces. With minimumNumber 4 it is 24.
        int loot = (30 - minimumNumber - 2);
        for (int i = 0; i < summonerAmount.Length; i++)
        {
            summonerAmount[i] = 1;
        }
        // Spreads the shortfall over the summoners. With target 4 and 2 summoners, 2 extra are
        // added for 4 cards in total. With target 2 and 3 summoners, the value goes negative,
        // nothing is added, and the summoners total 3.
        minimumNumber -= numberOfSummonerLoot;
        while (minimumNumber > 0)
        {
            int rng = Random.Range(0, summonerAmount.Length);
            summonerAmount[rng]++;
            minimumNumber--;
        }
        for (int i = 0; i < minionAmount.Length; i++)
        {
            minionAmount[i] = 1;
        }
        // With loot 24 and 6 minions, each minion starts at 1 and 18 more are spread, so the
        // minions total 24. With 4 summoner cards and 2 enhancement pieces, the whole bundle is
        // 30.
        loot -= numberOfMinionLoot;
        while (loot > 0)
        {
            int rng = Random.Range(0, minionAmount.Length);
            minionAmount[rng]++;
            loot--;
        }


        for (int i = 0; i < numberOfSummonerLoot; i++)
        {
            Loot tempSum = new Loot(list[summonerIndex[i]]);
            tempSum.amount = summonerAmount[i];
            premiumLootList.Add(tempSum);
        }

        for (int i = 0; i < numberOfMinionLoot; i++)
        {
            Loot tempMinion = new Loot(list2[minionIndex[i]]);
            tempMinion.amount = minionAmount[i];
            premiumLootList.Add(tempMinion);
        }

        // Two different picks give two entries of 1. A repeated pick is replaced by one new random
        // entry of amount 2, which need not be the repeated card.
        if (enhaIndex[0] != enhaIndex[1])
        {
            for (int i = 0; i < 2; i++)
            {
                Loot tempEnha = new Loot(list3[enhaIndex[i]]);
                tempEnha.amount = 1;
                premiumLootList.Add(tempEnha);
            }
        }
        else
        {
            Loot tempEnha = new Loot(list3[Random.Range(0, list3.Count)]);
            tempEnha.amount = 2;
            premiumLootList.Add(tempEnha);
        }

        for (int i = 0; i < premiumLootList.Count; i++)
        {
            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        currentReward = 0;
        SaveDataManager.singleton.SaveFile();
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// Same card rules as IAP chest 2, with the default total of 15, but the summoner, minion and
    /// enhancement lists belong to world _world instead of list 3.
    /// </summary>
    public void GetPremiumWorldReward(int _world)
    {
        isPremium = true;

        premiumLootList = new List<Loot>();
        premiumLootList.Clear();
        lootAmount = new List<int>();
        lootAmount.Clear();
        // Each list must be non-empty, and large enough for the distinct picks, for the draws
        // below to work.
        List<Loot> list = LootTable.singleton.GetWSLootList(_world);
        List<Loot> list2 = LootTable.singleton.GetWMLootList(_world);
        List<Loot> list3 = LootTable.singleton.GetWELootList(_world);

        int minimumNumber = Random.Range(1, 3);
        int[] _loots = new int[list2.Count];
        int numberOfMinionLoot = Random.Range(chest2MinMinion, chest2MaxMinion + 1);
        int numberOfSummonerLoot = minimumNumber == 1 ? 1 : Random.Range(1, chest2MaxSummoner + 1);
        int[] minionIndex = new int[numberOfMinionLoot];
        int[] minionAmount = new int[numberOfMinionLoot];
        int[] summonerIndex = new int[numberOfSummonerLoot];
        int[] summonerAmount = new int[numberOfSummonerLoot];



        List<int> check = new List<int>();

        for (int i = 0; i < numberOfSummonerLoot; i++)
        {
            int rng = Random.Range(0, list.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list.Count);
                }
            }
            check.Add(rng);
            summonerIndex[i] = rng;
        }

        check = new List<int>();
        check.Clear();

        for (int i = 0; i < numberOfMinionLoot; i++)
        {
            int rng = Random.Range(0, list2.Count);
            if (check.Count > 0)
            {
                while (check.Contains(rng))
                {
                    rng = Random.Range(0, list2.Count);
                }
            }
            check.Add(rng);
            minionIndex[i] = rng;
        }

        int loot = (15 - minimumNumber - 1);
        for (int i = 0; i < summonerAmount.Length; i++)
        {
            summonerAmount[i] = 1;
        }
        minimumNumber -= numberOfSummonerLoot;
        while (minimumNumber > 0)
        {
            int rng = Random.Range(0, summonerAmount.Length);
            summonerAmount[rng]++;
            minimumNumber--;
        }
        for (int i = 0; i < minionAmount.Length; i++)
        {
            minionAmount[i] = 1;
        }
        loot -= numberOfMinionLoot;
        while (loot > 0)
        {
            int rng = Random.Range(0, minionAmount.Length);
            minionAmount[rng]++;
            loot--;
        }


        for (int i = 0; i < numberOfSummonerLoot; i++)
        {
            Loot tempSum = new Loot(list[summonerIndex[i]]);
            tempSum.amount = summonerAmount[i];
            premiumLootList.Add(tempSum);
        }

        for (int i = 0; i < numberOfMinionLoot; i++)
        {
            Loot tempMinion = new Loot(list2[minionIndex[i]]);
            tempMinion.amount = minionAmount[i];
            premiumLootList.Add(tempMinion);
        }

        Loot tempEnha = new Loot(list3[Random.Range(0, list3.Count)]);
        tempEnha.amount = 1;
        premiumLootList.Add(tempEnha);

        for (int i = 0; i < premiumLootList.Count; i++)
        {
            lootAmount.Add(premiumLootList[i].amount);

            switch (premiumLootList[i].type)
            {
                case Loot.LootType.summonerCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
                        //Added 1 Summoner cards
                        SaveDataManager.singleton.saveData.summonerData[premiumLootList[i].summonerID].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime().AddHours(-3));
                        premiumLootList[i].amount -= 1;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].totalCard += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].unlocked = true;
                        premiumLootList[i].isNew = true;
                    }
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].minion[premiumLootList[i].minionID].totalPieces += premiumLootList[i].amount;
                    SummonerManager.singleton.summonerList[premiumLootList[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    if (!EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].isUnlocked)
                    {
                        premiumLootList[i].amount -= 1;
                        EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].LevelUp();
                        premiumLootList[i].isNew = true;
                    }
                    EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces += premiumLootList[i].amount;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[premiumLootList[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[premiumLootList[i].enhancementID].level;
                    break;
                default:
                    break;
            }
        }
        currentReward = 0;
        SaveDataManager.singleton.SaveFile();
        StartCoroutine(IEnShowNextReward());
    }

    /// <summary>
    /// Shows a floating "+amount" at the gold text position and refreshes the gold display half a
    /// second later. It does not change the saved totals, so callers add the gold themselves.
    /// </summary>
    public void SpawnRewardGoldText(int _amount, bool isPurchase = false)
    {
        UIElementSpawner.singleton.SpawnText(goldTextPos.anchoredPosition, "+" + _amount.ToString(), goldTextColor);
        StartCoroutine(IEnWaitAndAddGold(_amount,isPurchase));
    }

    /// <summary>
    /// Soul version of the reward text. isPurchase leads to the same display refresh either way.
    /// </summary>
    public void SpawnRewardSoulText(int _amount, bool isPurchase = false)
    {
        UIElementSpawner.singleton.SpawnText(soulTextPos.anchoredPosition, "+" + _amount.ToString(), soulTextColor);
        StartCoroutine(IEnWaitAndAddSoul(_amount, isPurchase));
    }

    /// <summary>
    /// Diamond version. With isPurchase, the shop's diamond check also runs after the delay.
    /// </summary>
    public void SpawnRewardDiamondText(int _amount, bool isPurchase = false)
    {
        UIElementSpawner.singleton.SpawnText(diamondTextPos.anchoredPosition, "+" + _amount.ToString(), diamondTextColor);
        StartCoroutine(IEnWaitAndAddDiamond(_amount, isPurchase));
    }

    /// <summary>
    /// Shows "-amount" and refreshes the display after half a second. The caller must already have
    /// removed the currency from the save, as GetPremiumTutorialReward does.
    /// </summary>
    public void SpawnSpendGoldText(int _amount)
    {
        UIElementSpawner.singleton.SpawnText(goldTextPos.anchoredPosition, "-" + _amount.ToString(), goldTextColor);
        StartCoroutine(IEnWaitAndSpendGold());
    }

    public void SpawnSpendSoulText(int _amount)
    {
        UIElementSpawner.singleton.SpawnText(soulTextPos.anchoredPosition, "-" + _amount.ToString(), soulTextColor);
        StartCoroutine(IEnWaitAndSpendSoul());
    }

    public void SpawnSpendDiamondText(int _amount)
    {
        UIElementSpawner.singleton.SpawnText(diamondTextPos.anchoredPosition, "-" + _amount.ToString(), diamondTextColor);
        StartCoroutine(IEnWaitAndSpendDiamond());
    }

    /// <summary>
    /// Unlike the Spawn methods, this adds the diamonds to the save and writes the file at once. It
    /// then launches a pooled diamond from the resource button position, with _amount passed to
    /// Activate.
    /// </summary>
    public void GetDiamondReward(int _amount)
    {
        RewardObject l = (RewardObject)diamondPool.SpawnUIObjectAndReturn(resourceButton.GetComponent<RectTransform>().anchoredPosition);
        SaveDataManager.singleton.saveData.totalDiamond += _amount;
        SaveDataManager.singleton.SaveFile();
        l.Activate(_amount, false);
    }

    /// <summary>
    /// Called when the player taps the shown reward. currentReward is raised first, so
    /// currentReward - 1 is the step being closed. For normal rewards, steps 0 to 2 send the
    /// currency icon flying and each step from 3 on hides a card. The card index is therefore
    /// currentReward - 4. Example: closing step 3 gives currentReward 4 and lootList[0].
    /// </summary>
    public void BtnGetReward()
    {
        currentReward++;
        if (!isPremium)
        {
            switch (currentReward - 1)
            {
                case 0:
                    resourceButton.gameObject.SetActive(false);
                    resourceHolder.gameObject.SetActive(false);
                    RewardObject l = (RewardObject)goldPool.SpawnUIObjectAndReturn(resourceButton.GetComponent<RectTransform>().anchoredPosition);
                    l.Activate(rewardGold, false);
                    break;
                case 1:
                    resourceButton.gameObject.SetActive(false);
                    resourceHolder.gameObject.SetActive(false);
                    RewardObject l2 = (RewardObject)soulPool.SpawnUIObjectAndReturn(resourceButton.GetComponent<RectTransform>().anchoredPosition);
                    l2.Activate(rewardSoul, false);
                    break;
                case 2:
                    resourceButton.gameObject.SetActive(false);
                    resourceHolder.gameObject.SetActive(false);
                    RewardObject l3 = (RewardObject)diamondPool.SpawnUIObjectAndReturn(resourceButton.GetComponent<RectTransform>().anchoredPosition);
                    l3.Activate(rewardDiamond, false);
                    break;
                default:
                    // One step for each card in lootList; normal reveals end after the last.
                    if (lootList[currentReward - 4].isNew)
                    {
                        newCardEffect.SetActive(false);
                        showLootGO[0].SetActive(false);
                    }
                    else
                    {
                        showLootGO[1].SetActive(false);
                    }
                    break;
            }
        }
        else
        {
            // Premium steps have no currency phase, so currentReward - 1 is the index of the entry
            // just closed.
            if (premiumLootList[currentReward - 1].isNew)
            {
                newCardEffect.SetActive(false);
                showLootGO[0].SetActive(false);
            }
            else
            {
                showLootGO[1].SetActive(false);
            }
        }

        if (!isPremium)
        {
            // Normal rewards end after three currencies and one step for each card in lootList.
            // Only then is showingReward cleared and the timed chest allowed again.
            if (currentReward < 3 + lootList.Length)
            {
                StartCoroutine(IEnShowNextReward());
            }
            else
            {
                showingReward = false;
            }
        }
        else
        {
            // When currentReward reaches the list length, nothing more is shown. Premium paths
            // never set or clear showingReward.
            if (currentReward < premiumLootList.Count)
            {
                StartCoroutine(IEnShowNextReward());
            }
        }

        // During the tutorial, 5 closed steps mark the end of both tutorial reveals: three
        // currencies plus two cards for the chest, and five cards for the premium bundle.
        if (SummonerUIManager.singleton.isTutorial)
        {
            if (!isPremium)
            {
                if (currentReward >= 5)
                {
                    Home2TutorialManager.singleton.ActiveShopIndicator();
                }
            }
            else
            {
                if (currentReward >= 5)
                {
                    Home2TutorialManager.singleton.EndTutorial();
                }
            }
        }
        else
        {
            // Outside the tutorial, the summoner list UI is rebuilt after every tap, including
            // currency steps.
            MenuUiManager.singleton.SetupSummonerListUi();
        }
    }

    /// <summary>
    /// Only hides the watch-video panel.
    /// </summary>
    public void BtnWatchVideo()
    {
        watchVideoPanel.SetActive(false);
        AppDebug.LogError("TSAdsManager Error");
    }

    public void BtnCancelWatchVideo()
    {
        watchVideoPanel.SetActive(false);
        AppDebug.LogError("TSAdsManager Error");
    }

    /// <summary>
    /// Anchored positions of the three currency counters, returned for callers that place UI in the
    /// same space.
    /// </summary>
    public Vector2 GetGoldPos()
    {
        return goldPos.anchoredPosition;
    }

    public Vector2 GetSoulPos()
    {
        return soulPos.anchoredPosition;
    }

    public Vector2 GetDiamondPos()
    {
        return diamondPos.anchoredPosition;
    }

    /// <summary>
    /// Tutorial hook. It marks the current chest's own rewardReady flag, which
    /// GetTutorialRewardAndCountDown checks, and shows the ready state. chestRewardReady is not
    /// changed.
    /// </summary>
    public void ReadyChest()
    {
        chestTimer.text = "OPEN";
        currentChest.rewardReady = true;
        chestRenderer.material = chestOutline_y;
    }

    public void PlayResourceGetSound(int _sound)
    {
        audioSource.PlayOneShot(resourceAddedSound[_sound]);
    }

    /// <summary>
    /// Moves the chest ready time earlier and restarts the video cooldown from now. For example, a
    /// ready time of 15:00 with reductions of 2 hours and 0 minutes becomes 13:00, and the next
    /// video is available 3 hours from the current server time.
    /// </summary>
    void ReduceChestTime()
    {
        AppDebug.LogError("TSAdsManager Error");
        chestRewardReadyTime = GetReducedTime(chestRewardReadyTime, chestVideoReduceHour, chestVideoReduceMin);
        SaveDataManager.singleton.saveData.chestRewardTime.FromSystemTime(chestRewardReadyTime);

        chestVideoReadyTime = GetAdvanceTime(ServerTimeGetter.singleton.GetCurrentDateTime(), chestVideoCdHour, chestVideoCdMin);
        SaveDataManager.singleton.saveData.chestVideoReadyTime.FromSystemTime(chestVideoReadyTime);

        SaveDataManager.singleton.SaveFile();
        // Clearing the flag lets Update track the new video cooldown again.
        chestVideoReady = false;
    }

    /// <summary>
    /// Waits half a second so the floating text shows first, then refreshes the gold display.
    /// _amount is not read after the wait; with isPurchase, the shop's gold check runs first.
    /// </summary>
    IEnumerator IEnWaitAndAddGold(int _amount, bool isPurchase = false)
    {
        yield return new WaitForSeconds(0.5f);
        if (!isPurchase)
        {
            HomeDisplayUI.Singleton.UpdateGold(0);
        }
        else
        {
            ShopManager.singleton.CheckEnoughGold();
            HomeDisplayUI.Singleton.UpdateGold(0);
        }
        
    }

    IEnumerator IEnWaitAndAddSoul(int _amount, bool isPurchase = false)
    {
        yield return new WaitForSeconds(0.5f);
        if (!isPurchase)
        {
            HomeDisplayUI.Singleton.UpdateSoul(0);
        }
        else
        {
            HomeDisplayUI.Singleton.UpdateSoul(0);
        }
    }

    IEnumerator IEnWaitAndAddDiamond(int _amount, bool isPurchase = false)
    {
        yield return new WaitForSeconds(0.5f);
        if (!isPurchase)
        {
            HomeDisplayUI.Singleton.UpdateDiamond(0);
        }
        else
        {
            ShopManager.singleton.CheckEnoughDiamond();
            HomeDisplayUI.Singleton.UpdateDiamond(0);
        }
    }

    IEnumerator IEnWaitAndSpendGold()
    {
        yield return new WaitForSeconds(0.5f);
        HomeDisplayUI.Singleton.UpdateGold(0);
    }

    IEnumerator IEnWaitAndSpendSoul()
    {
        yield return new WaitForSeconds(0.5f);
        HomeDisplayUI.Singleton.UpdateSoul(0);
    }

    IEnumerator IEnWaitAndSpendDiamond()
    {
        yield return new WaitForSeconds(0.5f);
        HomeDisplayUI.Singleton.UpdateDiamond(0);
    }

    /// <summary>
    /// Writes the save once about 3 seconds of frame time have passed after the start. savePending
    /// is true for the whole wait.
    /// </summary>
    IEnumerator IEnWaitAndSaveFile()
    {
        savePending = true;
        pendingTime = 3;

        while (pendingTime > 0)
        {
            yield return null;
            pendingTime -= Time.deltaTime;
        }

        SaveDataManager.singleton.SaveFile();
        savePending = false;
        Debug.Log("Saved");
    }

    /// <summary>
    /// Shows step currentReward after a 0.25-second pause. In the normal sequence, steps 0 to 2
    /// show the gold, soul and diamond button and later steps show cards. In the premium sequence,
    /// every step is a card.
    /// </summary>
    IEnumerator IEnShowNextReward()
    {
        yield return new WaitForSeconds(0.25f);
        if (!isPremium)
        {
            switch (currentReward)
            {

                case 0:
                    resourceButton.sprite = goldSprite;
                    resourceButton.gameObject.SetActive(true);
                    resourceHolder.gameObject.SetActive(true);
                    break;
                case 1:
                    resourceButton.sprite = soulSprite;
                    resourceButton.gameObject.SetActive(true);
                    resourceHolder.gameObject.SetActive(true);
                    break;
                case 2:
                    resourceButton.sprite = diamondSprite;
                    resourceButton.gameObject.SetActive(true);
                    resourceHolder.gameObject.SetActive(true);
                    break;
                default:
                    // Card steps follow the three currency steps, so step 4 shows lootList[1], the
                    // second card.
                    int j = currentReward - 3;
                    if (lootList[j].isNew)
                    {
                        lootPic[0].sprite = lootList[j].lootSprite;
                        lootAmountText[0].text = "x " + lootAmount[j].ToString();
                        newCardEffect.SetActive(true);
                        // A new card plays the effect first and shows its panel only after
                        // newCardShowTime. Owned cards appear at once in slot 1.
                        yield return new WaitForSeconds(newCardShowTime);
                        showLootGO[0].SetActive(true);
                    }
                    else
                    {
                        lootPic[1].sprite = lootList[j].lootSprite;
                        lootAmountText[1].text = "x " + lootAmount[j].ToString();
                        showLootGO[1].SetActive(true);
                    }
                    break;
            }
        }
        else
        {
            // Premium steps map straight to premiumLootList and lootAmount, so step 0 is the first
            // card.
            if (premiumLootList[currentReward].isNew)
            {
                lootPic[0].sprite = premiumLootList[currentReward].lootSprite;
                lootAmountText[0].text = "x " + lootAmount[currentReward].ToString();
                newCardEffect.SetActive(true);
                yield return new WaitForSeconds(newCardShowTime);
                showLootGO[0].SetActive(true);
            }
            else
            {
                lootPic[1].sprite = premiumLootList[currentReward].lootSprite;
                lootAmountText[1].text = "x " + lootAmount[currentReward].ToString();
                showLootGO[1].SetActive(true);
            }
        }

    }
}
