// The classic home screen (jobs B1 to B18) through the host's Home scene, then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// The local HTTP server for one test; OpenHome starts it and Dispose stops it, so each test's
    /// requests, forced failures and answers stay its own.
    /// </summary>
    GameServer server;

    /// <summary>The start's first scene (its splash left out), the save as _save leaves it, then Home; server time given or refused.</summary>
    void OpenHome(Action<SaveData> _save = null, bool _serverTime = true)
    {
        server = GameServer.Start();
        // A 503 on /getTime makes the time request fail, which leaves the game without server time
        // for the refused-chest test.
        if (!_serverTime) server.Failures["/getTime"] = 503;
        // Set before the first scene runs, so start-up code that reads GAME_SERVER_URL gets this
        // test's server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Scenes.RegisterAll();
        Scenes.FirstScene();
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<Preloader>().gameObject);
        // The time request is real HTTP: frames run until its answer (or failure) sets the clock.
        var wait = System.Diagnostics.Stopwatch.StartNew();
        // A clock still before the year 2000 counts as unset. The loop ends when a later year
        // appears or after 5000 ms, so a failed request cannot hang the test. Each pass runs one
        // frame and sleeps 1 ms to let the HTTP answer arrive.
        while (ServerTimeGetter.singleton.GetCurrentDateTime().Year < 2000 && wait.ElapsedMilliseconds < 5000) { EngineLoop.Frame(); System.Threading.Thread.Sleep(1); }
        // Save edits run after the clock is set and before Home loads, so Home's start-up reads
        // them. Tests also use this point to set SelectedStage, which makes Home handle a battle
        // that has just finished.
        _save?.Invoke(Save);
        SceneManager.LoadScene("Home");
        // Three frames let Home's objects start and run their first updates before any assertion.
        EngineLoop.RunFrames(3);
    }

    public override void Dispose()
    {
        // Base cleanup runs first, then the server stops; server is still null if the test never
        // reached OpenHome.
        base.Dispose();
        server?.Stop();
    }

    /// <summary>
    /// These properties look up the singletons on every access, so after a scene reload they return
    /// the current instances.
    /// </summary>
    static SaveData Save => SaveDataManager.singleton.saveData;
    static MenuUiManager Menu => MenuUiManager.singleton;
    static Summoner Summoner0 => SummonerManager.singleton.summonerList[0];

    /// <summary>
    /// Reads a field by name, public or not. GetField with these flags does not return private
    /// fields declared on a base class, so the loop climbs from the runtime type through each base
    /// type. An unknown name throws ArgumentException carrying the name, and a field whose type is
    /// not T fails on the cast.
    /// </summary>
    static T Get<T>(object _target, string _field)
    {
        for (Type t = _target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f != null) return (T)f.GetValue(_target);
        }
        throw new ArgumentException(_field);
    }

    static void Back()
    {
        // A key-up on Escape is the back signal; the frame lets code that polls input during its
        // update see it.
        Input.SetKeyUp(KeyCode.Escape);
        EngineLoop.Frame();
    }

    /// <summary>A finger put down on what the main camera shows at _target's place.</summary>
    static void Tap(Component _target)
    {
        // Viewport coordinates run from 0 to 1 across the screen, so scaling them by the screen
        // size gives pixels. For example, viewport (0.5, 0.25) on a 1080 by 1920 screen becomes a
        // touch at (540, 480). Only the Began phase is sent, and one frame lets the touch handler
        // run.
        Vector3 v = Camera.main.WorldToViewportPoint(_target.transform.position);
        Input.SetTouches(new Touch { position = new Vector2(v.x * Screen.width, v.y * Screen.height), phase = TouchPhase.Began });
        EngineLoop.Frame();
    }

    /// <summary>Taps through a reveal as it shows (three currencies, then the cards); the number of card steps.</summary>
    static int TapThroughReward()
    {
        int steps = 0;
        // Each step waits half a second for the current item to show, then presses the reward
        // button. The loop stops once showingReward turns false, or after 10 steps. The first
        // three steps are the currencies, so a reveal with two cards takes five steps and returns
        // 2.
        for (; Get<bool>(RewardManager.singleton, "showingReward") && steps < 10; steps++) { EngineLoop.RunFor(0.5f); RewardManager.singleton.BtnGetReward(); }
        return steps - 3;
    }

    [Fact]
    public void B1_HomeOpensWithTheCurrenciesAndTheThroneRoomChoiceIsKept()
    {
        // Throne room 1 is unlocked in the save so that selecting it is allowed.
        OpenHome(s => { s.throneUnlocked[1] = true; s.totalGold = 1200; s.totalDiamond = 7; });
        Assert.Empty(EngineLoop.errors);
        Assert.Equal("1200", Get<Text>(HomeDisplayUI.Singleton, "goldText").text);
        Assert.Equal("7", Get<Text>(HomeDisplayUI.Singleton, "diamondText").text);
        GameObject[] rooms = Get<GameObject[]>(Menu, "throneRooms");
        // Room 0 is the one shown before any choice is made.
        Assert.True(rooms[0].activeSelf);
        Menu.OpenThroneRoomSelectionPanel();
        Menu.SelectThroneRoom(1);
        // The choice goes into the save, and the shown room switches from 0 to 1.
        Assert.Equal(1, Save.throneChosen);
        Assert.True(rooms[1].activeSelf);
        Assert.False(rooms[0].activeSelf);
        // After a room is selected, the back-button state is home again.
        Assert.Equal(MenuState.home, BackButtonManager.instance.GetMenuState());
    }

    [Fact]
    public void B2_StartingAStageSpendsWorldStaminaAndLoadsItsScene()
    {
        OpenHome();
        Menu.OpenWorld();
        Menu.OpenWorldPath();
        StageDetails[] stages = Get<StageDetails[]>(Menu, "underworldStages");
        // On a fresh save only the first underworld stage can be entered.
        Assert.True(stages[0].GetComponent<Button>().interactable);
        Assert.False(stages[1].GetComponent<Button>().interactable);
        Menu.OpenMatchPanel(stages[0]);
        Menu.ChangeDifficulty(0);
        // Read before StartMatch so the one-point cost can be checked against it.
        int stamina = PlayStamina.singleton.GetWorldCurrentStamina(0);
        Menu.StartMatch();
        Assert.Equal(stamina - 1, Save.currentWorldEnergies[0]);
        Assert.True(SelectedStage.instance.isBattle);
        // Half a second lets the stage's scene load and become active.
        EngineLoop.RunFor(0.5f);
        Assert.Equal("U_Lv1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void B3_TeamSetupChoosesMainAndSubSummonersAndTheirMode()
    {
        OpenHome();
        Menu.OpenMatchPanel(Get<StageDetails[]>(Menu, "underworldStages")[0]);
        Menu.OpenMainSummonerList();
        Menu.SelectMainSummoner(1);
        Menu.OpenLeftSubSummonerList();
        Menu.SelectLeftSubSummoner(2);
        // One switch takes the left sub-summoner out of offence mode, so the saved flag is false.
        Menu.SwitchLeftSubSummonerMode();
        Assert.Equal(1, Save.selectedSummonerIndex);
        Assert.Equal(2, Save.selectedSubSummonerIndex[0]);
        Assert.False(Save.subSummonerInOffenseMode[0]);
    }

    [Fact]
    public void B4_WinningAWorldsLastStageOpensTheNextWorldAndGivesFirstClearDiamonds()
    {
        OpenHome(s =>
        {
            // Set inside the save callback, before Home loads, so Home starts as if returning from
            // a two-star win on stage index 6.
            SelectedStage.instance.isBattle = SelectedStage.instance.wonStage = true;
            SelectedStage.instance.selectedStage = 6;
            SelectedStage.instance.wonStarRank = 2;
        });
        // The win marks the stage done and keeps its two stars on the easy record. It also opens
        // world 1, throne room 1 and the hellfire path.
        Assert.True(Save.underworldStageCompleted[6]);
        Assert.Equal(2, Save.underworldStageStarEasy[6]);
        Assert.True(Save.worldUnlocked[1] && Save.throneUnlocked[1] && Save.hellfireStageIsNext[0]);
        // The menu holds the first-time reward state until it is claimed; claiming gives 1
        // diamond, starting from 0.
        Assert.Equal(MenuState.firstTimeReward, BackButtonManager.instance.GetMenuState());
        Menu.ClaimFirstTimeClearanceReward();
        Assert.Equal(1, Save.totalDiamond);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void B5_SummonerUpgradeSpendsGoldAndCards()
    {
        // A loaded level-1 summoner needs 10 cards and 100 gold, as a fresh one does.
        OpenHome(s => { s.totalGold = 300; s.summonerData[0].totalCard = 22; });
        Menu.OpenSummonerList();
        Menu.OpenSummonerDetail(0);
        Menu.OpenSummonerStatus();
        Menu.UpgradeSummoner();
        Assert.Equal(2, Save.summonerData[0].currentLevel);
        // 22 cards less 10 leaves 12, and 300 gold less 100 leaves 200; the gold label shows the
        // new total too.
        Assert.Equal(12, Save.summonerData[0].totalCard);
        Assert.Equal(200, Save.totalGold);
        Assert.Equal("200", Get<Text>(HomeDisplayUI.Singleton, "goldText").text);
    }

    [Fact]
    public void B6_MinionUpgradeSpendsCardsAndSoul()
    {
        OpenHome(s => { s.totalSoul = 15; s.summonerData[0].minionData[0].totalPieces = 6; });
        Menu.OpenSummonerDetail(0);
        Get<Button[]>(Menu, "minionButton")[0].GetComponent<ViewMinionDetailButton>().ViewMinionDetail();
        SummonerUIManager.singleton.BtnUnlockMinion();
        // The upgrade costs 2 pieces and 10 soul, so 6 becomes 4 and 15 becomes 5.
        Assert.Equal(2, Save.summonerData[0].minionData[0].level);
        Assert.Equal(4, Save.summonerData[0].minionData[0].totalPieces);
        Assert.Equal(5, Save.totalSoul);
        // At level 2 the minion's total HP is 65, and daily quest 5 counts the upgrade once.
        Assert.Equal(65f, Summoner0.minion[0].GetTotalHP());
        Assert.Equal(1, Save.activeQuestSaveDatas[5].currentCount);
    }

    [Fact]
    public void B7_SkillUnlockAndUpgradeSpendGold()
    {
        OpenHome(s => { s.totalGold = 1000; s.summonerData[0].currentLevel = 2; });
        Menu.OpenSummonerDetail(0);
        Get<Button[]>(SkillUiManager.instance, "skillButtons")[1].GetComponent<ViewSkillDetailButton>().ViewSkillDetail();
        // The first press unlocks skill 1 and hides its lock; the second raises it to level 2. The
        // two presses together take 200 gold from 1000.
        SkillUiManager.instance.LevelUpSkill();
        Assert.False(Get<GameObject[]>(SkillUiManager.instance, "summonerDetailSkillLocks")[1].activeSelf);
        SkillUiManager.instance.LevelUpSkill();
        Assert.Equal(2, Save.summonerData[0].skillData[1].level);
        Assert.True(Save.summonerData[0].skillData[1].unlocked);
        Assert.Equal(800, Save.totalGold);
        // The menu state stays at skillDetail after the upgrade.
        Assert.Equal(MenuState.skillDetail, BackButtonManager.instance.GetMenuState());
    }

    [Fact]
    public void B8_EnhancementEquipUpgradeAndUnequipAreSaved()
    {
        // Enhancement 0 starts unlocked at level 1 with 7 pieces, enough for one upgrade.
        OpenHome(s => { s.totalGold = 500; s.enhancementData[0] = new EnhancementData { unLocked = true, level = 1, totalPieces = 7 }; });
        Menu.OpenSummonerDetail(0);
        EnhancementUiManager.instance.DisplayEnhancement(0);
        EnhancementUiManager.instance.OpenEnhancementInventoryPanel(0);
        EnhancementUiManager.instance.EquipEnhancement(0);
        // Equipping writes its id, 0, into slot 1 of summoner 0.
        Assert.Equal(0, Save.summonerEquippedEnhancement[0].slot1EnhancementId);
        EnhancementUiManager.instance.ViewEnhancement(0);
        EnhancementUiManager.instance.BtnUpgradeEnhancement();
        // The upgrade takes 5 pieces (7 to 2) and 200 gold (500 to 300).
        Assert.Equal(2, Save.enhancementData[0].level);
        Assert.Equal(2, Save.enhancementData[0].totalPieces);
        Assert.Equal(300, Save.totalGold);
        EnhancementUiManager.instance.OpenEnhancementInventoryPanel(0);
        EnhancementUiManager.instance.UnequipEnhancement();
        // Unequipping writes -1 into the slot, and the holder then returns null for that summoner
        // and slot.
        Assert.Equal(-1, Save.summonerEquippedEnhancement[0].slot1EnhancementId);
        Assert.Null(EquippedEnhancementHolder.instance.GetEquippedEnhancement(0, 0));
    }

    [Fact]
    public void B9_SubCardEquipAddsItsBonusAndIsSaved()
    {
        // The inventory holds one item, which the sub-card panel lists as its first button.
        OpenHome(s => s.itemInventory.Add(new InventoryItem(2, 1)));
        Menu.OpenSummonerDetail(0);
        SummonerUIManager.singleton.BtnViewSummoner(0);
        // GameObject.Find only returns active objects, so the summoner view must be open before
        // these buttons are looked up.
        GameObject.Find("SubCard1Button").GetComponent<Button>().onClick.Invoke();
        GameObject.Find("SubCardInventoryPanel").GetComponentInChildren<Button>().onClick.Invoke();
        // Equipping the item puts sub-card id 1 in the first slot, flags the item as equipped and
        // labels it Vigor.
        Assert.Equal(1, Summoner0.equippedSubCardID[0]);
        Assert.True(Save.itemInventory[0].equiped);
        Assert.Equal("Vigor", Get<Text>(SummonerUIManager.singleton, "subCard1Name").text);
        SummonerUIManager.singleton.BtnUnEquipSubcard();
        // Unequipping sets the slot back to 0 and clears the item's flag.
        Assert.Equal(0, Summoner0.equippedSubCardID[0]);
        Assert.False(Save.itemInventory[0].equiped);
    }

    [Fact]
    public void B10_TheTimedChestGivesCurrenciesAndCardsThenWaitsThreeHours()
    {
        OpenHome();
        RewardObjectBehaviour chest = Get<RewardObjectBehaviour[]>(RewardManager.singleton, "chests")[0];
        // OPEN marks a chest that is ready to be tapped.
        Assert.Equal("OPEN", chest.timerText.text);
        Tap(chest);
        // One tap pays each currency within a range: 100 to 199 gold, 5 to 9 soul and 1 to 2
        // diamonds.
        Assert.InRange(Save.totalGold, 100, 199);
        Assert.InRange(Save.totalSoul, 5, 9);
        Assert.InRange(Save.totalDiamond, 1, 2);
        // The next opening is set about three hours past server time; the 2.9-hour bound leaves
        // room for the seconds the test has already run.
        Assert.True((Save.chestRewardTime.ToSystemTime() - ServerTimeGetter.singleton.GetCurrentDateTime()).TotalHours > 2.9);
        // Five rounds of three seconds plus a button press run the reveal to its end before the
        // chest is tapped again.
        for (int i = 0; i < 5; i++) { EngineLoop.RunFor(3f); RewardManager.singleton.BtnGetReward(); }
        EngineLoop.RunFor(1f);
        int gold = Save.totalGold;
        Tap(chest);
        // A second tap within the three hours pays nothing.
        Assert.Equal(gold, Save.totalGold);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void B10_TheChestIsRefusedWithoutServerTime()
    {
        OpenHome(null, false);
        RewardObjectBehaviour chest = Get<RewardObjectBehaviour[]>(RewardManager.singleton, "chests")[0];
        chest.OnTab();
        // Without server time the chest pays nothing, and its timer shows ???? instead of a
        // countdown.
        Assert.Equal(0, Save.totalGold);
        Assert.Equal("????", chest.timerText.text);
    }

    [Fact]
    public void B11_ASummonerGivesIdleGoldWhenReady()
    {
        // The tutorial's summoner is the player's; the next one isn't, though its time has come too.
        OpenHome(s => { s.summonerData[0].unlocked = true; s.summonerData[0].startTime.FromSystemTime(DateTime.UtcNow.AddHours(-9)); s.summonerData[1].startTime.FromSystemTime(DateTime.UtcNow.AddHours(-9)); });
        // Passing true includes inactive children, and the locked reward is inactive. Index 1 is
        // the ready idle reward and index 2 the one that must not pay.
        var rewards = Get<GameObject[]>(Menu, "throneRooms")[0].GetComponentsInChildren<RewardObjectBehaviour>(true);
        RewardObjectBehaviour idle = rewards[1], locked = rewards[2];
        // One frame lets the idle reward notice that nine hours have passed.
        EngineLoop.Frame();
        Assert.True(idle.rewardReady);
        Assert.False(locked.gameObject.activeInHierarchy);
        Tap(locked);
        // Tapping the hidden reward pays nothing.
        Assert.Equal(0, Save.totalGold);
        Tap(idle);
        // The ready reward pays 100 gold and counts once for daily quest 4. A second tap straight
        // after pays nothing, because the wait has started over.
        Assert.Equal(100, Save.totalGold);
        Assert.Equal(1, Save.activeQuestSaveDatas[4].currentCount);
        Tap(idle);
        Assert.Equal(100, Save.totalGold);
    }

    [Fact]
    public void B12_ShopSellsChestsGoldAndSoul()
    {
        OpenHome(s => { s.totalDiamond = 50; s.totalGold = 1000; });
        ShopManager.singleton.BtnBuyChest1();
        ShopManager.singleton.BtnConfirmTransaction();
        // Chest 1 costs 8 diamonds (50 to 42) and gives loot amounts that add up to 5.
        Assert.Equal(42, Save.totalDiamond);
        Assert.Equal(5, Get<System.Collections.Generic.List<int>>(RewardManager.singleton, "lootAmount").Sum());
        ShopManager.singleton.BtnBuyWorldChest1();
        ShopManager.singleton.BtnConfirmTransaction();
        // The world chest costs 30 diamonds (42 to 12), and its loot adds up to 15.
        Assert.Equal(12, Save.totalDiamond);
        Assert.Equal(15, Get<System.Collections.Generic.List<int>>(RewardManager.singleton, "lootAmount").Sum());
        ShopManager.singleton.BtnBuyGold1();
        ShopManager.singleton.BtnConfirmTransaction();
        Assert.Equal(6, Save.totalDiamond);
        // The gold pack trades 6 diamonds for 1000 gold, and the soul pack trades 1000 gold for 10
        // soul.
        Assert.Equal(2000, Save.totalGold);
        ShopManager.singleton.BtnBuySoul1();
        ShopManager.singleton.BtnConfirmTransaction();
        Assert.Equal(1000, Save.totalGold);
        Assert.Equal(10, Save.totalSoul);
        // With 6 diamonds left, chest 1's price of 8 is out of reach, so its button is disabled.
        Assert.False(Get<Button>(ShopManager.singleton, "chest1Button").interactable);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void B13_RealMoneyDiamondsComeOnlyWithAPayment()
    {
        OpenHome();
        ShopManager.singleton.BtnBuyDiamond1();
        // Without an approved payment the first diamond pack adds nothing; once the next purchase
        // is approved, the second pack adds 80.
        Assert.Equal(0, Save.totalDiamond);
        UnityPurchasing.TestApproveNextPurchase();
        ShopManager.singleton.BtnBuyDiamond2();
        Assert.Equal(80, Save.totalDiamond);
    }

    [Fact]
    public void B14_DailyQuestsGivePointsAndTheirChestsGiveRewards()
    {
        OpenHome();
        // Home sets up seven daily quests and the panel shows one row for each. A fresh save has
        // no points to claim, and the half-rate chest is closed.
        Assert.Equal(7, Save.activeQuestSaveDatas.Count);
        Menu.OpenDailyQuestPanel();
        var rows = Get<System.Collections.Generic.List<DailyQuestButton>>(Menu, "questButtons");
        Assert.Equal(7, rows.Count);
        Assert.DoesNotContain(rows, row => Get<GameObject>(row, "claimPointsButton").activeSelf);
        Assert.False(Get<Button>(Menu, "halfRateChestButton").interactable);
        // A count of 9 finishes every quest here. Reopening the panel refreshes the rows so their
        // claim buttons appear.
        foreach (var quest in Save.activeQuestSaveDatas) quest.currentCount = 9;
        Menu.OpenDailyQuestPanel();
        foreach (var row in rows.Where(row => Get<GameObject>(row, "claimPointsButton").activeSelf)) row.ClaimPoints();
        // Claiming every shown row gives 140 points, which opens the full-rate chest.
        Assert.Equal(140, Save.pointsAccumulated);
        Assert.True(Get<Button>(Menu, "fullRateChestButton").interactable);
        Menu.ClaimDailyQuestChest1();
        // Chest 1 gives 1000 gold. Chest 2 gives 2000 more and 7 diamonds, and claiming it resets
        // the points to 0.
        Assert.Equal(1000, Save.totalGold);
        Menu.ClaimDailyQuestChest2();
        Assert.Equal(3000, Save.totalGold);
        Assert.Equal(7, Save.totalDiamond);
        Assert.Equal(0, Save.pointsAccumulated);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void B15_WorldStaminaRegeneratesAndRefillsForADiamond()
    {
        // A saveTime of now leaves no time away to count, so only the two-second timer acts.
        // Running for 2.5 seconds lets one point come back, giving 6.
        OpenHome(s => { s.currentWorldEnergyTimers[0] = 2; s.totalDiamond = 1; s.saveTime.FromSystemTime(DateTime.UtcNow); });
        EngineLoop.RunFor(2.5f);
        Assert.Equal(6, PlayStamina.singleton.GetWorldCurrentStamina(0));
        // The refill raises world 0 to 10 for the one diamond.
        Menu.RecoverWorldStaminaYes();
        Assert.Equal(10, Save.currentWorldEnergies[0]);
        Assert.Equal(0, Save.totalDiamond);
    }

    [Fact]
    public void B16_SoundSettingsMuteAndAreRemembered()
    {
        OpenHome();
        var settings = UnityEngine.Object.FindObjectOfType<SoundSettings>();
        Menu.OpenSettingsPanel();
        settings.BGMOnOff();
        // Muting writes -80 to VolumeBGM, the lowest decibel level a Unity audio mixer takes; 0 is
        // full volume.
        Assert.Equal(-80f, PlayerPrefs.GetFloat("VolumeBGM"));
        // Turning the object off and on makes it rebuild its icons from the stored values: music
        // off, effects still on.
        settings.gameObject.SetActive(false);
        settings.gameObject.SetActive(true);
        Assert.True(Get<GameObject>(settings, "bgmOff").activeSelf);
        Assert.True(Get<GameObject>(settings, "sfxOn").activeSelf);
        settings.BGMOnOff();
        Assert.Equal(0f, PlayerPrefs.GetFloat("VolumeBGM"));
    }

    [Fact]
    public void B17_B18_BackKeyClosesPanelsThenAsksToQuit()
    {
        OpenHome();
        Menu.OpenSummonerDetail(0);
        EnhancementUiManager.instance.OpenEnhancementInventoryPanel(0);
        // Back closes open panels one at a time, the innermost first.
        Back();
        Assert.False(Get<GameObject>(EnhancementUiManager.instance, "enhancementInventoryPanel").activeSelf);
        Menu.OpenWorld();
        Menu.OpenWorldPath();
        Back();
        Assert.False(Get<GameObject[]>(Menu, "worldPaths")[0].activeSelf);
        Back();
        Menu.OpenSettingsPanel();
        Back();
        Assert.False(Get<GameObject>(Menu, "settingsUiParent").activeSelf);
        // At home with nothing open, Back asks to quit, and a second Back closes the question.
        Back();
        Assert.True(Get<GameObject>(Menu, "quitUiParent").activeSelf);
        Back();
        Assert.False(Get<GameObject>(Menu, "quitUiParent").activeSelf);
        Menu.OpenQuitPanel();
        // Confirming the quit sets Application.isQuitting.
        SummonerUIManager.singleton.BtnQuitGame();
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void AQuestChestRevealsEachOfItsCardsThenTheTimedChestOpens()
    {
        OpenHome();
        // A fixed seed makes the draws the same on every run.
        UnityEngine.Random.InitState(1);
        var counts = new System.Collections.Generic.HashSet<int>();
        // The loop stops once card counts 1, 2 and 3 have all been seen, or after 40 claims.
        for (int i = 0; i < 40 && counts.Count < 3; i++)
        {
            // Clearing both claimed flags lets the chests be claimed again. Even passes claim
            // chest 1 and odd passes chest 2.
            Save.chest1Claimed = Save.chest2Claimed = false;
            if (i % 2 == 0) Menu.ClaimDailyQuestChest1(); else Menu.ClaimDailyQuestChest2();
            int cards = Get<System.Collections.Generic.List<int>>(RewardManager.singleton, "lootAmount").Count;
            // Each reveal takes one step per entry in lootAmount.
            Assert.Equal(cards, TapThroughReward());
            // Only counts below 4 are collected, so the final check compares against exactly 1, 2
            // and 3.
            if (cards < 4) counts.Add(cards);
        }
        Assert.Equal(new[] { 1, 2, 3 }, counts.OrderBy(c => c));
        int gold = Save.totalGold;
        // After all these reveals the timed chest still pays gold and starts its own reveal.
        Tap(Get<RewardObjectBehaviour[]>(RewardManager.singleton, "chests")[0]);
        Assert.True(Save.totalGold > gold && Get<bool>(RewardManager.singleton, "showingReward"));
        Assert.Empty(EngineLoop.errors);
    }

    // ---- rules ----

    [Fact]
    public void LootIsDrawnByDropWeightAsACopyFromTheUnlockedWorlds()
    {
        OpenHome();
        UnityEngine.Random.InitState(3);
        int summonerCards = 0, draws = 2000;
        for (int i = 0; i < draws; i++)
        {
            Loot loot = LootTable.singleton.DropRandomLoot(1);
            // Every draw from world 1's table names summoner 0, 1 or 2.
            Assert.InRange(loot.summonerID, 0, 2);
            if (loot.type == Loot.LootType.summonerCard) summonerCards++;
            // If draws handed out the table's own objects, zeroing the amount here would show up
            // below as 0 instead of 2.
            loot.amount = 0;
        }
        // World 0's weights: three summoner cards 5 each, nine minion cards 10 each, enhancement 5: 15 of 110.
        Assert.InRange(summonerCards, draws * 15 / 110 - 60, draws * 15 / 110 + 60);
        Assert.Equal(2, LootTable.singleton.worldList[0].summonerCardLoot[0].amount);
        // Both 3 and 9 give 39 entries, so any argument past 3 adds no more loot.
        Assert.Equal(39, LootTable.singleton.GetLootList(3).Count);
        Assert.Equal(39, LootTable.singleton.GetLootList(9).Count);
        // With every weight in world 1's list at 0, nothing can be drawn and the result is null.
        foreach (Loot loot in LootTable.singleton.GetLootList(1)) loot.dropWeight = 0;
        Assert.Null(LootTable.singleton.DropRandomLoot(1));
    }

    [Fact]
    public void LevelsStopAtTheirCaps()
    {
        // Gold and soul are plentiful, so only the cap can stop the upgrades; enhancement 1 starts
        // at level 10 with pieces to spare.
        OpenHome(s => { s.totalGold = s.totalSoul = 100000; s.enhancementData[1] = new EnhancementData { unLocked = true, level = 10, totalPieces = 999 }; });
        Minion minion = Summoner0.minion[0];
        minion.totalPieces = 999;
        // Twelve tries run past the cap, and the level stops at minionMaxLevel.
        for (int i = 0; i < 12; i++) minion.Upgrade();
        Assert.Equal(SummonerManager.singleton.minionMaxLevel, minion.level);
        Enhancement enhancement = EquippedEnhancementHolder.instance.enhancements[1];
        // At level 10 the enhancement reports it cannot level, and LevelUp leaves it at 10.
        Assert.False(enhancement.GetCanLevelUp());
        enhancement.LevelUp();
        Assert.Equal(10, enhancement.level);
    }

    [Fact]
    public void WhatThePlayerCannotAffordIsRefused()
    {
        // 99 gold is one short of the 100 a level-1 summoner needs, and 9 soul is one short of a
        // minion's 10, while cards and pieces are plentiful.
        OpenHome(s => { s.totalGold = 99; s.totalSoul = 9; s.summonerData[0].totalCard = 50; s.summonerData[0].minionData[0].totalPieces = 50; });
        Summoner0.LevelUP();
        Summoner0.minion[0].Upgrade();
        Assert.Equal(1, Summoner0.GetCurrentLevel());
        Assert.Equal(1, Summoner0.minion[0].level);
        Assert.Equal(99, Save.totalGold);
        Assert.Equal(9, Save.totalSoul);
        // With no diamonds chest 1 cannot be bought, and its cost is shown in red.
        Assert.False(Get<Button>(ShopManager.singleton, "chest1Button").interactable);
        Assert.Equal(Color.red, Get<Text>(ShopManager.singleton, "chest1Cost").color);
    }

    [Fact]
    public void QuestsAreRenewedOncePerServerDay()
    {
        // A last refresh one day back makes the first Home load renew the quests.
        OpenHome(s => s.lastRefreshedDate.FromSystemTime(DateTime.UtcNow.AddDays(-1)));
        Save.activeQuestSaveDatas[0].currentCount = 2;
        // Reloading Home on the same day keeps the count of 2, so the quests are not renewed a
        // second time.
        SceneManager.LoadScene("Home");
        EngineLoop.RunFrames(3);
        Assert.Equal(2, Save.activeQuestSaveDatas[0].currentCount);
        Assert.Equal(7, Save.activeQuestSaveDatas.Count);
    }

    [Fact]
    public void AWonStageOpensTheNextOneAndTheEndingPlaysOnce()
    {
        OpenHome(s =>
        {
            SelectedStage.instance.isBattle = SelectedStage.instance.wonStage = true;
            SelectedStage.instance.selectedWorld = 2;
            SelectedStage.instance.selectedStage = 7;
            // Stages 0 to 6 of world 2 are done and stage 7 is won, which starts the ending
            // dialogue.
            for (int i = 0; i < 7; i++) s.earthStageCompleted[i] = true;
        });
        int ends = 0;
        // Counts dialogue ends so the check can see exactly one.
        DialogueManager.instance.OnDialogueEnd += () => ends++;
        // 1.5 seconds lets the dialogue open, and one press of next ends it.
        EngineLoop.RunFor(1.5f);
        DialogueManager.instance.BtnNextSentence();
        Assert.Equal(1, ends);
        Assert.False(Save.firstTimeCompleteAll);

        // A second win, stage 2 of world 0, is set before the reload. It opens stage 3 and shows
        // no dialogue.
        SelectedStage.instance.isBattle = SelectedStage.instance.wonStage = true;
        SelectedStage.instance.selectedWorld = 0;
        SelectedStage.instance.selectedStage = 2;
        SceneManager.LoadScene("Home");
        EngineLoop.RunFor(1.5f);
        Assert.True(Save.underworldStageIsNext[3]);
        Assert.False(Get<GameObject>(DialogueManager.instance, "dialoguePanel").activeSelf);
    }
}
