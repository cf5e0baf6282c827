// The N generation's scenes: the managers and catalogues the first scene keeps alive for it, and the N home
// "throneRoomN" with HomeUiManager, each world's stage buttons, the team panel and the panels of the account, event,
// arena and news jobs. Panels start hidden, as a button opens them; each value set here is one the scene would hold.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// A new save as the first scene holds it: the starting summoner chosen, no supports, each world (all open) at its
    /// first stage.
    /// </summary>
    public static SaveDataN NewSaveDataN()
    {
        // Both the story and arena places start on summoner_1, and the two support places hold
        // empty strings rather than null.
        var save = new SaveDataN { summonerChosen = "summoner_1", arenaSummonerChosen = "summoner_1", support1Chosen = "", support2Chosen = "" };
        // Each array in this list is the save's own field, not a copy, so setting next[0] marks
        // stage one of that world as next in the save itself.
        foreach (bool[] next in new[] { save.underworldStageIsNext, save.hellfireStageIsNext, save.earthStageIsNext, save.freezeStageIsNext, save.celestialStageIsNext })
            next[0] = true;
        return save;
    }

    /// <summary>
    /// The N managers and catalogues kept across scenes; the next scene's SceneCoreInitializer loads the catalogues
    /// from Resources/JsonData.
    /// </summary>
    public static void NManagers()
    {
        // Two stamina pools: the world pool holds 30 with a recoverInterval of 300, and the arena
        // pool holds 5 with an interval six times as long.
        Add<StaminaDatabase>("StaminaDatabase").staminas = new[]
        {
            new StaminaN { id = "WORLD_STAMINA", maxStamina = 30, recoverInterval = 300 },
            new StaminaN { id = "ARENA_STAMINA", maxStamina = 5, recoverInterval = 1800 },
        };
        Add<ArenaDatabase>("ArenaDatabase").day = 7;
        var christmas = Add<ChristmasEventData>("ChristmasEventData");
        // The event's catalogue needs 100 points, and pointUpgrade is given as a float, 20f.
        Set(christmas, "data", new ChristmasEventDataN { pointRequired = 100 });
        Set(christmas, "pointUpgrade", 20f);
        // The one login is named ChristmasLogin, the same name the DailyLoginPanel's
        // dailyLoginName holds in ThroneRoom. Its seven rewards match showPerPanel = 7 and the
        // seven Day, Item, ItemReward, RewardGroup and RewardAnim children that panel gets.
        Add<DailyLoginDatabase>("DailyLoginDatabase").dailyLoginList = new[]
        {
            new DailyLoginData
            {
                // Gold, Diamond and Soul rewards pass "" as their id, while the Minion, Summoner
                // and Chest rewards name the catalogue entry they grant.
                dailyLogName = "ChristmasLogin", showPerPanel = 7, dailyLoginRewardItem = new[]
                {
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Gold, "", 500),
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Diamond, "", 10),
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Soul, "", 100),
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Minion, "minion_1", 5),
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Gold, "", 1000),
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Summoner, "summoner_2", 1),
                    Reward(DailyLoginRewardItem.DailyLoginRewardType.Chest, "DailyLoginChest1", 1),
                },
            },
        };
        Add<RollLootsManager>("RollLootsManager");
        Add<FacebookManager>("FacebookManager").fbProfile = new FacebookProfile();

        // Only ids are set, so each trait keeps its type's defaults for everything else.
        Add<TraitDatabase>("TraitDatabase").traits = new[] { new MinionTraitN { id = "trait_1" }, new MinionTraitN { id = "trait_2" }, new MinionTraitN { id = "trait_3" } };
        // Each summoner's skills: a projectile, a passive, an area and a passive, with the battle's objects.
        BattlePrefabs();
        // Eight skills, two for each type in the order of types. For example, i = 0 gives skill_1,
        // a projectile at level 1, i = 1 gives skill_2, a passive at level 0, and i = 4 gives
        // skill_5, again a projectile at level 1. Only skill_1 and skill_5 start at level 1, and
        // every prefab is loaded from Prefabs/Skill/ plus the type's enum name, such as
        // Prefabs/Skill/projectile.
        var skills = new SkillN[8];
        SkillTypeN[] types = { SkillTypeN.projectile, SkillTypeN.passive, SkillTypeN.aoe, SkillTypeN.passive };
        for (int i = 0; i < skills.Length; i++)
            skills[i] = new SkillN { id = "skill_" + (i + 1), level = i % 4 == 0 ? 1 : 0, type = types[i % 4], cooldown = 5, projectileSpeed = 30, manaCost = 20, manaIncreaseMult = 1.1f,
                projectileCount = 2, projectileCountIncreaseLevel = 3, projectileDamage = 100, projectileDamageIncreaseMult = 1.1f, aoeImpactCount = 1,
                aoeImpactCountIncreaseLevel = 5, aoeImpactDamage = 80, aoeDamageIncreaseMult = 1.1f, aoeDuration = 1, prefab = Resources.Load<GameObject>("Prefabs/Skill/" + types[i % 4]) };
        Add<SkillDatabase>("SkillDatabase").skills = skills;
        Add<WelviLio.Game.AssetLoader.AssetLoader>("AssetLoader");
        Add<BossDatabase>("BossDatabase");
        Add<MinionDatabaseN>("MinionDatabaseN");
        Add<SummonerDatabaseN>("SummonerDatabaseN");
        var loot = Add<LootListDatabaseN>("LootListDatabaseN");
        string[] summoners = { "summoner_1", "summoner_2" };
        string[] minions = { "minion_1", "minion_2", "minion_3", "minion_4", "minion_5", "minion_6" };
        // The chained assignment makes all six summoner fields share one array instance, so a
        // change to one element shows in every world's list; the minion fields below share their
        // array the same way.
        loot.world1SummonerLootIds = loot.world2SummonerLootIds = loot.world3SummonerLootIds = loot.world4SummonerLootIds = loot.world5SummonerLootIds = loot.allSummonerLootIds = summoners;
        loot.world1MinionLootIds = loot.world2MinionLootIds = loot.world3MinionLootIds = loot.world4MinionLootIds = loot.world5MinionLootIds = loot.allMinionLootIds = minions;
    }

    public static void ThroneRoom()
    {
        // The N home's set-up ends once Google/Firebase start-up is done.
        Add<SceneCoreInitializer>("SceneCoreInitializer").gameObject.AddComponent<WaitGoogleMusts>();
        // A plain object with no Canvas component; it only parents the panels, so their inactive
        // state decides what shows.
        GameObject canvas = new GameObject("Canvas");
        var home = Add<HomeUiManager>("HomeUiManager");
        Set(home, "loadScene", Add<LoadScene>("LoadScene"));
        Set(home, "chestLootListId", "THRONE_CHEST");
        Set(home, "dailyChestLootListIds", new[] { "DAILY_CHEST" });
        Set(home, "christmasLootListId", "CHRISTMAS_GIFT");
        Set(home, "chestAdsPanel", Panel<ChestAdsPanel>(canvas, "ChestAdsPanel").gameObject);
        // This panel is an inactive child of HomeUiManager's own object, not of the canvas.
        Set(home, "outOfStaminaPanel", Children(home.gameObject, "OutOfStaminaPanel", 1)[0]);
        home.newsDescriptionPanel = Panel<NewsDetail>(canvas, "NewsDescriptionPanel").gameObject;
        ArenaDetails arenaDescription = Panel<ArenaDetails>(canvas, "ArenaDescriptionPanel");
        // Five RankReward children, RankReward1 to RankReward5, all left inactive.
        arenaDescription.rankReward = Children(arenaDescription.gameObject, "RankReward", 5);
        home.arenaDescriptionPanel = arenaDescription.gameObject;

        // A stage button opens the match panel: a button a difficulty, and the one that starts the match.
        GameObject match = Panel<Image>(canvas, "MatchPanel").gameObject;
        string[] difficulties = { "Easy", "Normal", "Hard" };
        for (int d = 0; d < difficulties.Length; d++)
        {
            // The copy gives each lambda its own value. Capturing d itself would make every button
            // pass 3, the value d has once the loop ends. Easy, Normal and Hard pass 0, 1 and 2.
            int difficulty = d;
            Part<Button>(match, difficulties[d], null).onClick.AddListener(() => home.ChangeDifficulty(difficulty));
        }
        Part<Button>(match, "StartMatch", null).onClick.AddListener(home.StartMatch);
        // Each world's button opens its stages: a button a stage of its Stage_* catalogue, each leading to the next.
        string[] worldNames = { "Underworld", "Hellfire", "Earth", "Freeze", "Heaven" }, prefixes = { "UW", "HF", "ES", "FK", "HV" };
        string[] stageFields = { "underworldStages", "hellfireStages", "earthStages", "freezeStages", "celestialStages" };
        // Underworld gets two stages and each other world one; index w lines up worldNames,
        // prefixes, stageFields and stageCounts.
        int[] stageCounts = { 2, 1, 1, 1, 1 };
        for (int w = 0; w < 5; w++)
        {
            // Copied for the world button's lambda, for the same reason as difficulty.
            int world = w;
            GameObject panel = Panel<Image>(canvas, prefixes[w] + "Stages").gameObject;
            var stages = new StageDetails[stageCounts[w]];
            // Stages are built from last to first so that stages[i + 1] already exists when stage
            // i takes it as its nextStage. For Underworld, i = 1 comes first, is the last stage
            // and gets an empty nextStage; i = 0 then gets { stages[1] }.
            for (int i = stages.Length - 1; i >= 0; i--)
            {
                Button button = Part<Button>(panel, prefixes[w] + "_Stage" + (i + 1), null);
                StageDetails stage = stages[i] = button.gameObject.AddComponent<StageDetails>();
                stage.indexInWorld = i;
                stage.stageName = worldNames[w] + " " + (i + 1);
                // World 0, stage 1 gives UW_STAGE1_EASY, UW_STAGE1_NORMAL and UW_STAGE1_HARD.
                stage.easyLootListId = prefixes[w] + "_STAGE" + (i + 1) + "_EASY";
                stage.normalLootListId = prefixes[w] + "_STAGE" + (i + 1) + "_NORMAL";
                stage.hardLootListId = prefixes[w] + "_STAGE" + (i + 1) + "_HARD";
                stage.isLastStage = i == stages.Length - 1;
                stage.linkedStage = new StageDetails[0];
                stage.nextStage = stage.isLastStage ? new StageDetails[0] : new[] { stages[i + 1] };
                // stage is declared inside the loop, so each button's lambdas keep their own
                // StageDetails. The listeners are added in this order: the stage is handed to
                // HomeUiManager, then the match panel is shown.
                button.onClick.AddListener(() => home.OpenMatchPanel(stage));
                button.onClick.AddListener(() => match.SetActive(true));
            }
            Set(home, stageFields[w], stages);
            // World1 to World5 pass 0 to 4 to SelectWorld, then show that world's stage panel.
            Button worldButton = Part<Button>(canvas, "World" + (w + 1), null);
            worldButton.onClick.AddListener(() => home.SelectWorld(world));
            worldButton.onClick.AddListener(() => panel.SetActive(true));
        }
        // The team panel, opened by its button: a button a summoner for each place of the team.
        GameObject team = Panel<Image>(canvas, "TeamPanel").gameObject;
        Part<Button>(canvas, "TeamButton", null).onClick.AddListener(() => team.SetActive(true));
        string[] places = { "Summoner", "Support1", "Support2", "ArenaSummoner" };
        // The method groups become delegates bound to home, and index p pairs each place with its
        // select method.
        Action<string>[] selects = { home.SelectSummoner, home.SelectSupport1, home.SelectSupport2, home.SelectArenaSummoner };
        for (int p = 0; p < places.Length; p++)
            foreach (string id in new[] { "summoner_1", "summoner_2" })
            {
                // Copied per iteration so each lambda keeps its own place's method. Four places
                // with two summoners each give eight buttons; for example, Support1_summoner_2
                // calls SelectSupport1("summoner_2").
                Action<string> select = selects[p];
                Part<Button>(team, places[p] + "_" + id, null).onClick.AddListener(() => select(id));
            }

        // Two chests on root objects: one with its default category and refreshTime 8, and one
        // with the Bomoh category and refreshTime 24.
        Add<Reward_Object_Raycasting>("RewardChest").refreshTime = 8;
        var bomohChest = Add<Reward_Object_Raycasting>("BomohChest");
        bomohChest.rewardCategories = Reward_Object_Raycasting.RewardCategories.Bomoh;
        bomohChest.refreshTime = 24;

        // The news and arena entries are root objects, apart from the canvas panels.
        var news = Add<NewsDetail>("News1");
        news.id = "news_1";
        news.descriptionContent = "The arena season has begun.";
        var arenaNews = Add<ArenaDetails>("ArenaNews1");
        arenaNews.id = "arena_season_1";
        arenaNews.rank = 1;

        ArenaManager arena = Panel<ArenaManager>(canvas, "ArenaPanel");
        arena.enemyPVPDetailGO = Add<ArenaPlayerDetail>("EnemyPVPDetail").gameObject;
        // The arena panel carries its own LoadScene aimed at arenaN, which RegisterAll maps to
        // GameplayN(true).
        LoadScene arenaLoad = arena.gameObject.AddComponent<LoadScene>();
        arenaLoad.SetSceneToLoadName("arenaN");
        Set(arena, "loadLevel", arenaLoad);
        // Two WinLose children, both inactive.
        Set(arena, "winLose", Children(arena.gameObject, "WinLose", 2));
        Hide(arena, "rankUpPanel");

        ChristmasEvent christmas = Panel<ChristmasEvent>(canvas, "ChristmasEventPanel");
        Hide(christmas, "redeemButton");
        // The event battle: its button is the event's stage, whose match loads the scene it names.
        Button eventBattle = Children<Button>(christmas.gameObject, "EventBattleButton", 1)[0];
        var eventStage = eventBattle.gameObject.AddComponent<StageDetails>();
        eventStage.stageName = "Christmas Battle";
        // The chained assignment sets both eventStage and isNext to true. The stage reuses
        // Underworld stage one's loot ids, and its stageSceneName, eventN, is registered as
        // GameplayN(false, true).
        eventStage.eventStage = eventStage.isNext = true;
        eventStage.stageSceneName = "eventN";
        eventStage.easyLootListId = "UW_STAGE1_EASY";
        eventStage.normalLootListId = "UW_STAGE1_NORMAL";
        eventStage.hardLootListId = "UW_STAGE1_HARD";
        // This click selects the event stage and starts the match at once, skipping the match
        // panel and its difficulty buttons.
        eventBattle.onClick.AddListener(() => home.OpenMatchPanel(eventStage));
        eventBattle.onClick.AddListener(home.StartMatch);
        EventDailyLogin login = Panel<EventDailyLogin>(canvas, "DailyLoginPanel");
        Set(login, "dailyLoginName", "ChristmasLogin");
        // These four arrays come from Children<T>, so their objects are active; rewardAnim comes
        // from plain Children, so its objects stay inactive.
        Set(login, "dayText", Children<Text>(login.gameObject, "Day", 7));
        Set(login, "item", Children<Image>(login.gameObject, "Item", 7));
        Set(login, "itemRewardText", Children<Text>(login.gameObject, "ItemReward", 7));
        Set(login, "rewardGroup", Children<CanvasGroup>(login.gameObject, "RewardGroup", 7));
        Set(login, "rewardAnim", Children(login.gameObject, "RewardAnim", 7));
        EventManager events = Panel<EventManager>(canvas, "EventPanel");
        // Each Event adds one inactive child button under the event panel, such as
        // CnyEventButton1, and wraps its two dates in DateTimeData.
        Set(events, "events", new[]
        {
            Event(events.gameObject, "CnyEventButton", new DateTime(2026, 2, 10), new DateTime(2026, 3, 1)),
            Event(events.gameObject, "ChristmasEventButton", new DateTime(2026, 12, 1), new DateTime(2027, 1, 1)),
            Event(events.gameObject, "DailyLoginEventButton", new DateTime(2026, 12, 1), new DateTime(2026, 12, 26)),
        });
        // Two panels are listed: the Christmas panel and the daily login panel.
        Set(events, "eventPanels", new[] { christmas.gameObject, login.gameObject });
        Hide(events, "loadingScreen", "noEventText");

        Hide(Panel<DataTransferManager>(canvas, "TransferDataPanel"), "transferCodeInputPanel", "transferValidatePanel", "transferSuccessPanel", "transferFailedPanel");
        ReportBugManager report = Panel<ReportBugManager>(canvas, "ReportBugPanel");
        // The report starts with an empty string as feedback, not null.
        Set(report, "feedback", "");
        Hide(report, "submitSuccessPanel", "failedPanel");
        Panel<LinkDevicesButton>(canvas, "LinkDevicesButton").disconnectedColor = new[] { Color.grey };
        FirebaseLinkUI firebaseLink = Panel<FirebaseLinkUI>(canvas, "FirebaseLinkPanel");
        Set(firebaseLink, "connectedTxtLabel", "Connected");
        Set(firebaseLink, "disconnectedTxtLabel", "Disconnected");
        // Two link items, the first for Play Games and the second for Facebook.
        FirebaseLinkItem[] linkItems = Children<FirebaseLinkItem>(firebaseLink.gameObject, "LinkItem", 2);
        linkItems[0].providerId = WelviLio.GoogleMusts.GoogleMustsAuthProvider.ProviderId.PlayGames;
        linkItems[1].providerId = WelviLio.GoogleMusts.GoogleMustsAuthProvider.ProviderId.Facebook;
    }

    static DailyLoginRewardItem Reward(DailyLoginRewardItem.DailyLoginRewardType type, string id, int amount)
    {
        // The enum's name serves as both itemName and rewardName, so a Gold reward is named
        // "Gold".
        return new DailyLoginRewardItem { itemName = type.ToString(), itemType = type, rewardID = id, rewardName = type.ToString(), amount = amount };
    }

    static Events Event(GameObject parent, string button, DateTime start, DateTime end)
    {
        // Children names the one button with a 1 after it, so "CnyEventButton" becomes
        // CnyEventButton1.
        return new Events { eventButton = Children(parent, button, 1)[0], eventStartDate = new DateTimeData(start), eventEndDate = new DateTimeData(end) };
    }

    /// <summary>A hidden panel: its component wakes when a button shows it.</summary>
    static T Panel<T>(GameObject canvas, string name) where T : Component
    {
        var panel = new GameObject(name);
        // Passing false keeps the panel's local transform as it is rather than keeping its world
        // position.
        panel.transform.SetParent(canvas.transform, false);
        // The object is made inactive before the component is added, so T's Awake and OnEnable
        // wait until something activates the panel.
        panel.SetActive(false);
        return panel.AddComponent<T>();
    }

    static GameObject[] Children(GameObject parent, string name, int count)
    {
        var children = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Names are numbered from 1: "RankReward" with a count of 5 gives RankReward1 to
            // RankReward5.
            children[i] = new GameObject(name + (i + 1));
            children[i].transform.SetParent(parent.transform, false);
            children[i].SetActive(false);
        }
        return children;
    }

    static T[] Children<T>(GameObject parent, string name, int count) where T : Component
    {
        // Each child is set active before T is added, so its component wakes once its parent's
        // hierarchy is active, with no separate activation.
        return Array.ConvertAll(Children(parent, name, count), child => { child.SetActive(true); return child.AddComponent<T>(); });
    }
}
