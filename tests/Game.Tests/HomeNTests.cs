// The N home "throneRoomN": account link and transfer, bug report, events, Christmas, daily
// login, daily chests, arena, news, the team and stage start that gameplayN reads, the stage progress a win records,
// and what comes back after a restart; through the host's scenes and the game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeNTests : GameTest
{
    /// <summary>
    /// Each test gets its own server; Dispose stops it.
    /// </summary>
    readonly GameServer server = GameServer.Start();
    SaveDataN save;

    public HomeNTests()
    {
        // Pins the server clock so the time-based checks below, such as which events are live and
        // the chest countdowns, give the same answer on every run.
        server.FixedUtcNow = new DateTime(2026, 12, 13, 4, 0, 0, DateTimeKind.Utc);
        // Points the game at this test's server by its Url.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        // Clears any Facebook login left over from an earlier test.
        FB.ResetForTest();
    }

    public override void Dispose()
    {
        // The base cleanup runs first, then the server is stopped.
        base.Dispose();
        server.Stop();
    }

    /// <summary>The first scene, then throneRoomN once the catalogues, the server time and the player are in.</summary>
    void StartHome(bool offline = false, Func<bool> dataIn = null)
    {
        Scenes.RegisterAll();
        Scenes.FirstScene();
        SQLManagerN.instance.offlineMode = offline;
        // Offline, the player id stays 0, so that part of the wait is skipped; dataIn lets a
        // restart also wait until saved data has arrived from the server.
        Assert.True(Await(() => ServerTimeGetter.singleton.serverTimeReceived && (offline || SQLManagerN.instance.myPlayerID != 0) && (dataIn == null || dataIn())));
        SceneManager.LoadScene("throneRoomN");
        Assert.True(Await(() => SceneManager.GetActiveScene().name == "throneRoomN" && SummonerDatabaseN.instance.Initialized
            && MinionDatabaseN.instance.Initialized && LootListDatabaseN.instance.Initialized));
        // Cached only after the home scene is active; Reset and StartHome again replace it with
        // the new save data.
        save = SaveDataManagerN.instance.saveData;
    }

    static T Open<T>(string panel) where T : Component
    {
        // Transform.Find also finds inactive children, which GameObject.Find does not, so panels
        // hidden under Canvas can be reached and then switched on.
        GameObject go = GameObject.Find("Canvas").transform.Find(panel).gameObject;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    static T Find<T>(string name) where T : Component
    {
        // GameObject.Find only sees active objects, so the named object must already be shown.
        return GameObject.Find(name).GetComponent<T>();
    }

    static T Get<T>(object target, string field)
    {
        // Reads a public or private instance field by name; a misspelt name makes GetField return
        // null and GetValue throw, and the wrong T fails the cast.
        return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    string Stored(string key)
    {
        // The server's player table is locked while it is read.
        lock (server.PlayersN)
        {
            Dictionary<string, string> row;
            string value = null;
            // Returns null when the current player has no row yet or the row lacks the key; for
            // example, before any Facebook link, Stored("fbId") is null.
            return server.PlayersN.TryGetValue(SQLManagerN.instance.myPlayerID, out row) && row.TryGetValue(key, out value) ? value : null;
        }
    }

    [Fact]
    public void FacebookLinkConnectsThePlayerAndTappingAgainDisconnects()
    {
        StartHome();
        FB.SetTestUser("fb-7", "token-7", "Seven");
        var button = Open<LinkDevicesButton>("LinkDevicesButton");
        Assert.Equal("Disconnected", button.connectText.text);

        // The first call, with a test user set, links the account; the next call on the same
        // button unlinks it.
        button.FacebookLogin();
        Assert.True(Await(() => Stored("fbId") == "fb-7"));
        Assert.Equal("Connected", button.connectText.text);
        // The link records the game's own player id, as text, under Facebook Logged.
        Assert.Equal(SQLManagerN.instance.myPlayerID.ToString(), PlayerPrefs.GetString("Facebook Logged"));
        Assert.Equal("Seven", FacebookManager.instance.fbProfile.fbProfileName);

        button.FacebookLogin();
        Assert.True(Await(() => button.connectText.text == "Disconnected"));
        // Unlinking both logs out of Facebook and removes the Facebook Logged key.
        Assert.False(FB.IsLoggedIn || PlayerPrefs.HasKey("Facebook Logged"));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TransferCodeMovesThePlayerToAnotherDeviceAndAWrongCodeFails()
    {
        StartHome();
        int first = SQLManagerN.instance.myPlayerID;
        var transfer = Open<DataTransferManager>("TransferDataPanel");
        transfer.CreateTransferCode();
        string code = transfer.code;
        // A new transfer code is ten characters long, shows in the input, and is saved on the
        // server under transferCode.
        Assert.Equal(10, code.Length);
        Assert.Equal(code, transfer.transferCode.text);
        Assert.True(Await(() => Stored("transferCode") == code));

        // Another device: a new player who types the code.
        EngineLoop.Reset();
        // Without the stored PlayerID the next start registers a new player, as the assertion
        // after it checks.
        PlayerPrefs.DeleteKey("PlayerID");
        StartHome();
        Assert.NotEqual(first, SQLManagerN.instance.myPlayerID);
        transfer = Open<DataTransferManager>("TransferDataPanel");
        // The wrong code is also ten characters long, so it fails because it matches no stored
        // code, not because of its length.
        transfer.transferCode.text = "wrongcode1";
        transfer.CheckTransferCode();
        Assert.True(Await(() => Get<GameObject>(transfer, "transferFailedPanel").activeSelf));
        Assert.Equal("Invalid Transfer Code!\nPlease Try Again!", Get<Text>(transfer, "invalidText").text);
        // The failure panel is closed before the right code is tried.
        transfer.ClosePanel();

        transfer.transferCode.text = code;
        transfer.CheckTransferCode();
        Assert.True(Await(() => Get<GameObject>(transfer, "transferSuccessPanel").activeSelf));
        Assert.Equal(": " + first, Get<Text>(transfer, "playerIDText").text);
        // After a successful transfer this device keeps the first player's id, so later starts
        // load that player.
        Assert.Equal(first.ToString(), PlayerPrefs.GetString("PlayerID"));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void BugReportIsSentOnlyWhenWritten()
    {
        StartHome();
        var report = Open<ReportBugManager>("ReportBugPanel");
        var input = Get<InputField>(report, "feedbackInput");
        // This submit has an empty input; the server's feedback list must still end with only the
        // text sent below.
        report.SubmitFeedBack();

        input.text = "Crash on win";
        report.TypingChange();
        // The counter shows the typed length out of 100: "Crash on win" is 12 characters, giving
        // (12/100).
        Assert.Equal("(12/100)", Get<Text>(report, "textLimitText").text);
        report.SubmitFeedBack();
        Assert.True(Await(() => Get<GameObject>(report, "submitSuccessPanel").activeSelf));
        Assert.Equal(new[] { "Crash on win" }, server.Feedback);
        // A sent report clears the input.
        Assert.Equal("", input.text);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void EventsAreListedOnlyWhileLiveByServerTime()
    {
        StartHome();
        var events = Open<EventManager>("EventPanel");
        GameObject loading = Get<GameObject>(events, "loadingScreen");
        // The loading screen is up as the panel opens and stays until the event list arrives.
        Assert.True(loading.activeSelf);
        Assert.True(Await(() => !loading.activeSelf));
        Events[] all = Get<Events[]>(events, "events");
        // With the fixed server time, the first of the three events is not live and the other two
        // are.
        Assert.Equal(new[] { false, true, true }, all.Select(e => e.eventButton.activeSelf));
        Assert.False(Get<GameObject>(events, "noEventText").activeSelf);

        events.gameObject.SetActive(false);
        // Hiding the panel also hides every event button.
        Assert.DoesNotContain(all, e => e.eventButton.activeSelf);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void ChristmasPointsRedeemAGiftAndRaiseTheGoal()
    {
        StartHome();
        ChristmasEventData.instance.SetAccumulatedPoint(130);
        var christmas = Open<ChristmasEvent>("ChristmasEventPanel");
        // 130 points against a goal of 100 shows the redeem button.
        Assert.Equal("130 / 100", Get<Text>(christmas, "accumulatedPoint").text);
        Assert.True(Get<GameObject>(christmas, "redeemButton").activeSelf);
        int gold = save.gold;

        christmas.RedeemGift();
        Assert.InRange(save.gold - gold, 500, 999);
        // The home gold text is refreshed at once with the new total.
        Assert.Equal(save.gold.ToString(), Get<Text>(HomeUiManager.instance, "goldText").text);
        // Redeeming takes 100 from 130, leaving 30, and raises the goal to 120, which hides the
        // button again.
        Assert.Equal("30 / 120", Get<Text>(christmas, "accumulatedPoint").text);
        Assert.False(Get<GameObject>(christmas, "redeemButton").activeSelf);
        Assert.True(Await(() => Stored("christmas") != null));
        var stored = JsonUtility.FromJson<ChristmasEventDataN>(Stored("christmas"));
        Assert.Equal(new[] { 30f, 120f }, new[] { stored.accumulatedPoint, stored.pointRequired });
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void EventDailyLoginShowsTheWeekAndGrantsTheDay()
    {
        StartHome();
        int diamond = save.diamond;
        var login = Open<EventDailyLogin>("DailyLoginPanel");
        Assert.Equal("Day 7", Get<Text[]>(login, "dayText")[6].text);
        Assert.Equal("Diamond\nx10", Get<Text[]>(login, "itemRewardText")[1].text);
        // Opening the panel alone grants nothing.
        Assert.Equal(diamond, save.diamond);

        EngineLoop.RunFor(0.6f);
        // The day's reward is granted within 0.6 seconds of opening: ten diamonds, matching the
        // Diamond x10 text of entry 1.
        Assert.Equal(diamond + 10, save.diamond);
        Assert.Equal(1f, Get<CanvasGroup[]>(login, "rewardGroup")[1].alpha);
        // The server copy of the currency must reach the same diamond total.
        Assert.True(Await(() => Stored("currency") != null && JsonUtility.FromJson<CurrencyServerData>(Stored("currency")).diamond == diamond + 10));

        // Closed and reopened (as the event panels switch), the panel does not grant the day again.
        login.gameObject.SetActive(false);
        login.gameObject.SetActive(true);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(diamond + 10, save.diamond);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void DailyChestsGiveTheirLootAndCountDownPerSummoner()
    {
        StartHome();
        var chest = Find<Reward_Object_Raycasting>("RewardChest");
        var bomoh = Find<Reward_Object_Raycasting>("BomohChest");
        // One frame runs first so that both chests have checked whether they are available.
        EngineLoop.RunFrames(1);
        Assert.True(chest.rewardAvailable && bomoh.rewardAvailable);
        int gold = save.gold, soul = save.soul;

        chest.GetReward();
        // The reward chest gives 100 to 299 gold and the bomoh chest 15 to 44 soul.
        Assert.InRange(save.gold - gold, 100, 299);
        bomoh.GetReward();
        Assert.InRange(save.soul - soul, 15, 44);
        DateTime now = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
        // Next claims are measured on the UTC+8 clock: the chest opens again in 8 hours, the bomoh
        // chest in 24.
        Assert.Equal(8, Math.Round((SQLManagerN.instance.dRServerData.chest - now).TotalHours, 2));
        Assert.Equal(24, Math.Round((SQLManagerN.instance.dRServerData.bomoh - now).TotalHours, 2));
        EngineLoop.RunFrames(1);
        Assert.Equal("8:00:00", Get<Text>(chest, "remainingTimeText").text);
        // The expected server value is the ticks of each DateTime field of dRServerData, in the
        // order GetFields returns them, joined by commas.
        Assert.True(Await(() => Stored("dailyReward") == string.Join(",", typeof(DailyRewardServerData).GetFields().Select(f => ((DateTime)f.GetValue(SQLManagerN.instance.dRServerData)).Ticks))));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void ArenaListsTheLadderStartsABattleAndCountsTheRankUpAfterAWin()
    {
        StartHome();
        lock (server.PlayersN)
        {
            // A rival with rank 3 is written straight into the server's table before the arena
            // panel asks for the ladder.
            server.PlayersN[90] = new Dictionary<string, string> { ["player_id"] = "90", ["arena"] = JsonUtility.ToJson(new ArenaServerData
            {
                playerName = "Rival", player_id = "90", summonerName = "summoner_2", rank = 3, summonerLvl = 2, minion1Lvl = 1, minion2Lvl = 1, minion3Lvl = 1,
            }) };
        }
        // A new player: the ladder places it below the rival.
        var arena = Open<ArenaManager>("ArenaPanel");
        Assert.True(Await(() => arena.enemySummoner.Count == 1));
        var rival = arena.parent.GetComponentInChildren<ArenaPlayerDetail>();
        Assert.Equal(new[] { "Rival", "Rank 3", "Summoner Two" }, new[] { rival.playerName.text, rival.rank.text, rival.summonerName.text });
        Assert.Equal(2, arena.enemySummoner[0].level);
        Assert.Equal("7 Day Left", HomeUiManager.instance.dayLeft.text);
        Assert.EndsWith("Rank : </color>4", HomeUiManager.instance.rankLevel.text);
        // The new player takes rank 4, just below the rival, and that rank is saved on the server.
        Assert.Equal(4, JsonUtility.FromJson<ArenaServerData>(Stored("arena")).rank);

        rival.Battle();
        // Starting the battle takes arena stamina, leaving 4.
        Assert.Equal(4, HomeUiManager.instance.arenaStamina.GetCurrentStamina());
        // The chosen enemy and its rank are passed to ArenaDatabase, which the arenaN scene reads.
        Assert.Same(arena.enemySummoner[0], ArenaDatabase.instance.arenaEnemySummoner);
        Assert.Equal(3, ArenaDatabase.instance.enemyRank);
        Assert.True(Await(() => SceneManager.GetActiveScene().name == "arenaN" && Stored("stamina") != null));

        // The opponent falls in the arena fight: back home, the rank counts up to the rival's.
        Assert.True(Await(() => TouchHandlerN.instance != null && TouchHandlerN.instance.enemyArenaBoss != null));
        ((IBattleObject)ArenaEnemyBehaviour.instance).Damaged(arena.enemySummoner[0].GetCurrentHealth());
        // Damage equal to the enemy's full current health ends the fight as a win at once.
        Assert.Equal(ArenaDatabase.ArenaState.Win, ArenaDatabase.instance.arenaState);
        Assert.True(Await(() => SceneManager.GetActiveScene().name == "throneRoomN"));
        arena = Open<ArenaManager>("ArenaPanel");
        Assert.Equal("(+1)", Get<Text>(arena, "rankUpText").text);
        EngineLoop.RunFor(1f);
        // After a second the rank has counted up from 4 to the rival's 3, one place, as the (+1)
        // text said.
        Assert.Equal(3, save.arenaRank);
        Assert.Equal("3", Get<Text>(arena, "yourRankText").text);
        arena.CloseRankUpPanel();
        // Closing the rank-up panel clears the arena state, so a later return home does not count
        // the win again.
        Assert.Equal(ArenaDatabase.ArenaState.None, ArenaDatabase.instance.arenaState);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void NewsShowsItsDetailAndTheArenaRewardIsClaimedOnce()
    {
        StartHome();
        Find<NewsDetail>("News1").ShowDetail();
        var news = HomeUiManager.instance.newsDescriptionPanel.GetComponent<NewsDetail>();
        Assert.True(news.gameObject.activeSelf);
        Assert.Equal(new[] { "news_1", "The arena season has begun." }, new[] { news.id, news.description.text });

        Find<ArenaDetails>("ArenaNews1").ShowDetail();
        var reward = HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>();
        Assert.True(reward.gameObject.activeSelf && reward.rankReward[0].activeSelf && reward.claimButton.interactable);
        Assert.Contains("Rank 1", reward.rankText.text);
        reward.ClaimedReward();
        Assert.False(reward.claimButton.interactable);
        Assert.True(Await(() => Stored("arenaNews_arena_season_1") != null));
        // The saved claim begins with True, then 1.
        Assert.StartsWith("True|1|", Stored("arenaNews_arena_season_1"));
        // Reopened from its row, the claimed reward keeps its claim button off.
        Find<ArenaDetails>("ArenaNews1").ShowDetail();
        Assert.False(reward.claimButton.interactable);
        Assert.Empty(EngineLoop.errors);
    }

    /// <summary>A tap on a button on screen.</summary>
    static void Press(string button)
    {
        // onClick.Invoke runs the listeners even on a button that is not interactable, so tests
        // check interactable themselves where it matters.
        Find<Button>(button).onClick.Invoke();
    }

    /// <summary>Waits for gameplayN's battle to wake, with its boss set up from the stage.</summary>
    static bool AwaitBattle()
    {
        // The battle counts as ready only when the boss is active in the hierarchy and the support
        // details have been filled in.
        return Await(() => SceneManager.GetActiveScene().name == "gameplayN" && EnemyBossBehaviour.instance != null && EnemyBossBehaviour.instance.gameObject.activeInHierarchy
            && TouchHandlerN.instance != null && TouchHandlerN.instance.allySupportBehaviour.supporterDetail != null);
    }

    [Fact]
    public void ATeamOfTwoSupportsPlaysAStageOfAnotherWorldAtTheDifficultyChosen()
    {
        StartHome();
        Press("TeamButton");
        // The main summoner is summoner_1, support 1 is summoner_2, support 2 is summoner_1 and
        // the arena summoner is summoner_2.
        foreach (string button in new[] { "Summoner_summoner_1", "Support1_summoner_2", "Support2_summoner_1", "ArenaSummoner_summoner_2" }) Press(button);
        Press("World3");
        var stage = Find<StageDetails>("ES_Stage1");
        Assert.True(stage.GetComponent<Button>().interactable);
        Press("ES_Stage1");
        Press("Normal");
        Press("StartMatch");

        Assert.Same(stage, Statics.selectedStageDetail);
        // World3 with Normal gives the loot list ES_STAGE1_NORMAL.
        Assert.Equal("ES_STAGE1_NORMAL", LootListDatabaseN.instance.GetCurrentStageLootList().id);
        // A normal match leaves 25 of the world stamina.
        Assert.Equal(25, StaminaDatabase.instance.GetStamina("WORLD_STAMINA").GetCurrentStamina());
        // World3 is saved as battleWorldChosen 2, so worlds are counted from zero.
        Assert.Equal(new object[] { 2, "summoner_1", "summoner_2", "summoner_1", "summoner_2" },
            new object[] { save.battleWorldChosen, save.summonerChosen, save.support1Chosen, save.support2Chosen, save.arenaSummonerChosen });
        // Earth's boss at normal (15000 x 1.5), no sub-bosses on its stage, and both supports in.
        Assert.True(AwaitBattle() && Await(() => Stored("stamina") != null));
        Assert.Equal(22500, Get<float>(EnemyBossBehaviour.instance, "health"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<EnemySubBossBehaviour>());
        // The supporters appear in the order of the support slots: support 1, then support 2.
        Assert.Equal(new[] { "summoner_2", "summoner_1" }, TouchHandlerN.instance.allySupportBehaviour.supporterDetail.Select(d => d.supportSummoner.id));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void AWinMarksTheStageAndUnlocksTheNextAndARestartBringsBackWhatChanged()
    {
        StartHome();
        Press("World1");
        // Before any win the second underworld stage is locked.
        Assert.False(Find<Button>("UW_Stage2").interactable);
        Press("UW_Stage1");
        HomeUiManager.instance.StartMatch();
        Assert.True(AwaitBattle());
        EngineLoop.RunFor(3.2f);
        EnemyBossBehaviour.instance.Damaged(10000);
        // The stars are read right after the boss is hit, before returning home, so that they can
        // be compared with what is saved.
        int stars = Statics.starRewardedForMatch;
        Button continueButton = null;
        // The continue button only exists once the result screen is up; the null-conditional keeps
        // the wait going until it appears and can be pressed.
        Assert.True(Await(() => (continueButton = GameObject.Find("continueBtn")?.GetComponent<Button>()) != null && continueButton.interactable));
        continueButton.onClick.Invoke();
        Assert.True(Await(() => SceneManager.GetActiveScene().name == "throneRoomN"));
        // One frame runs so the home scene has applied the result before it is checked.
        EngineLoop.RunFrames(1);
        // Back home: the stage is completed with its easy stars, normal is open and the next stage is next.
        Assert.Equal(new[] { true, false }, save.underworldStageCompleted.Take(2));
        Assert.Equal(new[] { false, true }, save.underworldStageIsNext.Take(2));
        Assert.Equal(stars, save.underworldStageStarEasy[0]);
        Assert.True(save.underworldStageMediumUnlocked[0] && !save.underworldStageHardUnlocked[0]);
        Press("World1");
        Assert.True(Find<StageDetails>("UW_Stage1").completedGreenImage.activeSelf);
        Assert.True(Find<Button>("UW_Stage2").interactable);
        Assert.True(Await(() => Stored("stage") != null && Stored("currency") != null && JsonUtility.FromJson<CurrencyServerData>(Stored("currency")).gold == save.gold));

        // Level 3 opens summoner_1's second skill; the arena panel sends the own rank.
        SummonerN summoner = SummonerDatabaseN.instance.GetSummonerWithId("summoner_1");
        // Two level-ups take summoner_1 to level 3.
        summoner.LevelUp();
        summoner.LevelUp();
        // A rank of 10 is set locally so that opening the arena panel sends it to the server.
        save.arenaRank = 10;
        Open<ArenaManager>("ArenaPanel");
        Assert.True(Await(() => Stored("skill_summoner_1") != null && Stored("arena") != null));
        // Gold is read after every save above, so the restarted home must show this exact amount.
        int gold = save.gold;

        EngineLoop.Reset();
        // The wait holds until the restarted client has loaded the completed first stage from the
        // server.
        StartHome(dataIn: () => SaveDataManagerN.instance.saveData.underworldStageCompleted[0]);
        Assert.Equal(gold.ToString(), Get<Text>(HomeUiManager.instance, "goldText").text);
        // After the restart skill_2 is at level 1.
        Assert.Equal(1, SkillDatabase.instance.GetSkill("skill_2").level);
        Open<ArenaManager>("ArenaPanel");
        Assert.EndsWith("Rank : </color>10", HomeUiManager.instance.rankLevel.text);
        Press("World1");
        Assert.True(Find<StageDetails>("UW_Stage1").completedGreenImage.activeSelf);
        Assert.True(Find<Button>("UW_Stage2").interactable);
        Assert.Equal(stars, Find<StageDetails>("UW_Stage1").highestStarEasy);
        Assert.Empty(EngineLoop.errors);
    }

    // The rules the jobs rest on.

    [Fact]
    public void OfflineModeSendsNothing()
    {
        StartHome(offline: true);
        HomeUiManager.instance.GetGold(100);
        Find<Reward_Object_Raycasting>("RewardChest").GetReward();
        var transfer = Open<DataTransferManager>("TransferDataPanel");
        transfer.CreateTransferCode();
        // The check runs with no code created online, and it still shows the invalid-code message.
        transfer.CheckTransferCode();
        var report = Open<ReportBugManager>("ReportBugPanel");
        report.feedback = "Offline";
        report.SubmitFeedBack();
        EngineLoop.RunFor(1f);

        Assert.Equal("Invalid Transfer Code!\nPlease Try Again!", Get<Text>(transfer, "invalidText").text);
        // Offline, no player is registered, so the id stays 0 and the server's player table stays
        // empty.
        Assert.Equal(0, SQLManagerN.instance.myPlayerID);
        Assert.Empty(server.PlayersN);
        Assert.Empty(server.Feedback);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void AClaimedDailyChestStaysClaimedAfterARestart()
    {
        StartHome();
        var chest = Find<Reward_Object_Raycasting>("RewardChest");
        EngineLoop.RunFrames(1);
        chest.GetReward();
        Assert.True(Await(() => Stored("dailyReward") != null));

        EngineLoop.Reset();
        // A DateTime that was never set has year 1, so year above 1 means the chest time has come
        // back from the server.
        StartHome(dataIn: () => SQLManagerN.instance.dRServerData.chest.Year > 1);
        chest = Find<Reward_Object_Raycasting>("RewardChest");
        EngineLoop.RunFrames(1);
        int gold = save.gold;
        chest.GetReward();
        // The claimed chest stays unavailable after the restart, and a second tap adds no gold.
        Assert.False(chest.rewardAvailable);
        Assert.Equal(gold, save.gold);
        Assert.NotEqual("Available", Get<Text>(chest, "remainingTimeText").text);
        // A tap on the claimed chest opens the chest ads panel instead of giving a reward.
        Assert.True(Get<GameObject>(HomeUiManager.instance, "chestAdsPanel").activeSelf);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void MatchesCostStaminaByDifficultyAndStaminaRecoversOverTime()
    {
        StartHome();
        // Here gameplayN only creates an empty object named Battle.
        SceneManager.RegisterSetup("gameplayN", () => new GameObject("Battle"));
        StaminaN world = StaminaDatabase.instance.GetStamina("WORLD_STAMINA");
        // Of the 30 world stamina, 26 are used, leaving 4.
        world.UseStamina(26);
        var home = HomeUiManager.instance;
        Press("World1");
        Press("UW_Stage1");
        home.ChangeDifficulty(1);
        home.StartMatch();
        Assert.True(Get<GameObject>(home, "outOfStaminaPanel").activeSelf);
        // The normal match needs more than the 4 left, so it does not start and the stamina is
        // unchanged.
        Assert.Equal("4/30", Get<Text>(home, "outOfStaminaText").text);
        Assert.Equal(4, world.GetCurrentStamina());

        home.ChangeDifficulty(0);
        home.StartMatch();
        // The easy match costs 3, taking 4 down to 1.
        Assert.Equal(1, world.GetCurrentStamina());
        Assert.True(Await(() => SceneManager.GetActiveScene().name == "gameplayN"));
        EngineLoop.RunFor(300f);
        // After 300 seconds one point of stamina has come back, making 2.
        Assert.Equal(2, world.GetCurrentStamina());
        Assert.Empty(EngineLoop.errors);
    }
}
