// The classic battle (F1-F8) with its lose screen, the CNY event battle (D2), the tutorials from the first start (E1-E4)
// and boss dialogues (E6), through the host's scenes: touches go through Input, animation events and triggers are
// delivered as the engine would.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its world from scratch with Classic, Start or Home, drives game time only
/// through EngineLoop, and ends by asserting that EngineLoop.errors is empty, so anything collected
/// there during the run fails the test.
/// </summary>
public class BattleTests : GameTest
{
    /// <summary>
    /// The world point that every summon, tap and hold in these tests aims at; ScreenOf maps it to
    /// screen pixels through Camera.main, so a scene with a main camera must be loaded first.
    /// </summary>
    static readonly Vector3 land = new Vector3(0f, 0f, 2f);

    /// <summary>
    /// Set only by Start. Tests built on Classic leave it null, which is why Dispose stops it with
    /// the null-conditional call.
    /// </summary>
    GameServer server;

    public override void Dispose()
    {
        base.Dispose();
        server?.Stop();
    }

    /// <summary>The start's first scene with the game server to tell the time.</summary>
    void Start()
    {
        // The server's URL is put into GAME_SERVER_URL before the scenes are registered and the
        // first one loads, so it is already in place when that scene starts.
        server = GameServer.Start();
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Scenes.RegisterAll();
        Scenes.FirstScene();
    }

    /// <summary>The start with its splash left out, then the classic home, as a start after the tutorial reaches it.</summary>
    void Home()
    {
        Start();
        // Destroying the Preloader's object leaves out the splash. The test then waits, within
        // Await's limit, until ServerTimeGetter has the server time, and only then loads Home
        // directly.
        Object.Destroy(Object.FindObjectOfType<Preloader>().gameObject);
        Assert.True(Await(() => ServerTimeGetter.singleton.serverTimeReceived));
        SceneManager.LoadScene("Home");
        EngineLoop.RunFrames(3);
    }

    /// <summary>The first scene with the classic managers, each skill a level above the save's (so all can be cast), and the player's daily quests (as the home's quest manager keeps them).</summary>
    static void Classic()
    {
        Scenes.RegisterAll();
        Scenes.FirstScene();
        Scenes.ClassicManagers();
        EngineLoop.RunFrames(2);
        // The true argument includes inactive skills, so every skill under the holder is raised,
        // not just the ones currently shown.
        foreach (SkillNEW skill in AllSummonerSkillHolder.instance.GetComponentsInChildren<SkillNEW>(true)) skill.ForceLevelUp(1);
        // A fixed seed makes the battle's random choices repeat from run to run, so exact values
        // asserted later hold each time.
        Random.InitState(6);
        // Seven quests, q0 to q6, at zero progress. The tests read index 0 for a kill (F3), index
        // 1 for summons (F2) and index 2 for a win (F6).
        for (int i = 0; i < 7; i++) SaveDataManager.singleton.saveData.activeQuestSaveDatas.Add(new ActiveQuestSaveData("q" + i, 0, false));
    }

    /// <summary>Loads a stage as the home's start button does; a stage may hold a shorter timer.</summary>
    static void Battle(int difficulty = 0, int summoner = 0, string scene = "U_Lv2", int timerSeconds = 0)
    {
        SelectedStage.instance.selectedDifficulty = difficulty;
        SelectedStage.instance.stageSceneName = scene;
        SaveDataManager.singleton.saveData.selectedSummonerIndex = summoner;
        SceneManager.LoadScene(scene);
        EngineLoop.RunFrames(1);
        // The timer is overwritten only after the first frame, once the loaded scene's
        // InGameTime.instance exists, and before the second frame. The countdown therefore starts
        // from the shorter time; for example, timerSeconds 20 sets 0 minutes and 20 seconds.
        if (timerSeconds > 0)
        {
            InGameTime.instance.TimerMin = 0;
            InGameTime.instance.TimerSec = timerSeconds;
        }
        EngineLoop.RunFrames(1);
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.RunFrames(2);
    }

    static Vector2 ScreenOf(Vector3 world)
    {
        // Viewport coordinates run from 0 to 1 across the camera. Scaling by the screen size gives
        // pixels: viewport (0.5, 0.25) on a 1920x1080 screen is (960, 270). Depth is dropped.
        Vector3 v = Camera.main.WorldToViewportPoint(world);
        return new Vector2(v.x * Screen.width, v.y * Screen.height);
    }

    static void Touch(Vector3 world, TouchPhase phase)
    {
        // A single touch that is current for exactly one frame. A tap is therefore a Began call
        // followed by an Ended call, spread over two frames.
        Input.SetTouches(new Touch { position = ScreenOf(world), phase = phase });
        EngineLoop.RunFrames(1);
    }

    static void Hold(Vector3 world, float seconds)
    {
        // Began, then the given seconds of game time, then Ended at the same point. The tests use
        // the length of the hold to choose which minion is summoned.
        Touch(world, TouchPhase.Began);
        EngineLoop.RunFor(seconds);
        Touch(world, TouchPhase.Ended);
    }

    /// <summary>
    /// A snapshot array, so spawns or deaths after the call do not change a result already taken.
    /// </summary>
    static MinionBehaviour[] Allies() { return MinionPoolManager.singleton.aliveFriendlyMinion.ToArray(); }

    [Fact]
    public void F1_BattleSetsUpTheBossSetOfTheDifficultyAndTheHeroWithPassives()
    {
        Classic();
        Battle(difficulty: 2);
        var bosses = DifficultyBossActivation.instance;
        Assert.False(bosses.easyBoss.gameObject.activeSelf);
        Assert.False(bosses.mediumBoss.gameObject.activeSelf);
        // Difficulty 2 selects the hard set. The spawner's main and left bosses must be the very
        // hard-set objects, while the easy and medium bosses stay inactive.
        Assert.Same(bosses.hardBoss, MinionSpawner.singleton.mainBoss);
        Assert.Same(bosses.hardLeftBoss, MinionSpawner.singleton.leftBoss);
        Assert.True(bosses.hardRightBoss.alive);
        Assert.Equal(300f, PlayerStat.instance.maxHealth);
        Assert.Equal(150f, PlayerStat.instance.mana);
        Assert.True(GameStarter.singleton.gameIsReady);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void F2_PressHoldAndReleaseSummonsOneOfThreeMinionsForItsMana()
    {
        Classic();
        var minions = SummonerManager.singleton.summonerList[0].minion;
        // Minions 2 and 3 are unlocked so that the 1.1 and 1.6 second holds below can summon them.
        minions[1].unlocked = minions[2].unlocked = true;
        Battle();
        var stat = PlayerStat.instance;

        // A 0.2 second hold is too short to summon anything, as the next assert checks.
        Hold(land, 0.2f);
        Assert.Empty(Allies());
        Hold(land, 0.6f);
        Hold(land, 1.1f);
        Hold(land, 1.6f);
        Assert.Equal(new[] { "Minion 1(Clone)", "Minion 2(Clone)", "Minion 3(Clone)" }, Allies().Select(m => m.gameObject.name));
        // The bounds are 150 minus costs of 10, 30 and 50, which is 60, up to 70. The upper bound
        // leaves room for mana gained during the holds.
        Assert.InRange(stat.mana, 150 - 10 - 30 - 50, 150 - 30 - 50);
        // Quest index 1 counts the three summons.
        Assert.Equal(3, SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount);
        Assert.True(Vector3.Distance(land, Allies()[0].transform.position) < 0.01f);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void F3_TheHerosAttackShootsTheNearestEnemyWhoseDeathGivesMana()
    {
        Classic();
        Battle();
        Assert.True(EngineLoop.RunUntil(() => GameObject.FindWithTag("Enemy") != null, 20f));
        MinionBehaviour enemy = null;
        PlayerStat.instance.ConsumeMana(100);
        // One behaviour instance serves both shots. Its OnStateEnter is called by hand, with the
        // hero's animator, only after the animator reports the attack state.
        var attackState = ScriptableObject.CreateInstance<PlayerAttackAnimationBehaviour>();
        for (int shot = 0; shot < 2; shot++)
        {
            Touch(land, TouchPhase.Began);
            Touch(land, TouchPhase.Ended);
            Assert.True(PlayerStat.instance.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("attack"));
            attackState.OnStateEnter(PlayerStat.instance.playerAnimator, default, 0);
            EngineLoop.RunFor(0.6f);
            var projectile = Object.FindObjectsOfType<PlayerProjectileBehaviour>().Single();
            // The first shot fixes the target. The second must aim at the same enemy, and two hits
            // are expected to kill it.
            enemy = enemy ?? projectile.targetBehaviour;
            Assert.Same(enemy, projectile.targetBehaviour);
            Assert.False(enemy.isFriendly);
            projectile.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        }
        Assert.False(enemy.alive);
        Assert.Equal(1, SaveDataManager.singleton.saveData.activeQuestSaveDatas[0].currentCount);
        float mana = PlayerStat.instance.mana;
        EngineLoop.RunFor(3f);
        // Over 3 seconds after the kill, mana must rise by at least 10 and at most 17.
        Assert.InRange(PlayerStat.instance.mana, mana + 10, mana + 17);
        Assert.Empty(EngineLoop.errors);
    }

    /// <summary>
    /// Sorted by buttonIndex, so [0] and [1] are the first and second skill whatever order
    /// FindObjectsOfType returns.
    /// </summary>
    static SkillButton[] SkillButtons() { return Object.FindObjectsOfType<SkillButton>().OrderBy(b => b.buttonIndex).ToArray(); }

    [Fact]
    public void F4_EachKindOfSkillIsCastForItsManaAndThenCoolsDown()
    {
        Classic();
        Battle(summoner: 0);
        var boss = MinionSpawner.singleton.mainBoss;
        var buttons = SkillButtons();
        buttons[0].PrepareSkill();
        // Preparing a skill pauses minion spawning until the cast ends; the assert after the hit
        // checks that spawning is back on.
        Assert.False(MinionSpawner.singleton.minionSpawnEnable);
        EngineLoop.RunFor(0.3f);
        // After a 0.3 second aim, a tap on land casts the meteor, whose projectile appears 0.6
        // seconds later.
        Touch(land, TouchPhase.Began);
        Touch(land, TouchPhase.Ended);
        EngineLoop.RunFor(0.6f);
        var meteor = Object.FindObjectsOfType<SkillProjectileNEW>().Single();
        meteor.SendMessage("OnTriggerEnter", boss.GetComponent<Collider>());
        Assert.Equal(950, boss.bossHP);
        Assert.True(buttons[0].isOnCooldown);
        Assert.True(MinionSpawner.singleton.minionSpawnEnable);

        buttons[1].PrepareSkill();
        // A second tap during the cast starts no second cast (the mana below is spent once, no error).
        EngineLoop.RunFor(0.2f);
        buttons[1].PrepareSkill();
        EngineLoop.RunFor(0.8f);
        // The second skill is a timed buff: extra skill damage is 10 shortly after the cast and
        // back to 0 after 3 more seconds.
        Assert.Equal(10f, PlayerStat.instance.GetExtraSkillDmg());
        // 150 minus the two casts' costs of 20 and 15 gives 115; the upper bound leaves 5 for mana
        // regained meanwhile.
        Assert.InRange(PlayerStat.instance.mana, 150 - 20 - 15, 150 - 20 - 15 + 5);
        Assert.Empty(EngineLoop.errors);
        EngineLoop.RunFor(3f);
        Assert.Equal(0f, PlayerStat.instance.GetExtraSkillDmg());

        // The stage is loaded again with summoner 1. Its first skill strikes where the boss is
        // touched, with no projectile to deliver, and its second skill spawns a minion.
        Battle(summoner: 1);
        boss = MinionSpawner.singleton.mainBoss;
        buttons = SkillButtons();
        buttons[0].PrepareSkill();
        EngineLoop.RunFor(0.3f);
        Touch(boss.transform.position, TouchPhase.Began);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(940, boss.bossHP);
        buttons[1].PrepareSkill();
        // Likewise a second tap during the spawn-minion cast: one minion, the mana spent once.
        EngineLoop.RunFor(0.2f);
        buttons[1].PrepareSkill();
        EngineLoop.RunFor(0.6f);
        Assert.Single(Allies());
        // 150 minus 25 and 30 gives 95, with up to 5 allowed for mana regained.
        Assert.InRange(PlayerStat.instance.mana, 150 - 25 - 30, 150 - 25 - 30 + 5);
        Assert.True(buttons[1].isOnCooldown);

        // Aiming with the first button, a tap on the second while it cools down gives back spawning and touch.
        Assert.True(EngineLoop.RunUntil(() => !buttons[0].isOnCooldown, 5f));
        buttons[0].PrepareSkill();
        buttons[1].PrepareSkill();
        Assert.True(buttons[1].isOnCooldown && MinionSpawner.singleton.minionSpawnEnable && TouchInputManager.canTouch);
        Assert.Empty(EngineLoop.errors);
    }

    static MinionBehaviour FirstEnemy()
    {
        // The 20 seconds are an upper limit on game time, not a fixed wait; the call returns as
        // soon as an object tagged Enemy exists.
        Assert.True(EngineLoop.RunUntil(() => GameObject.FindWithTag("Enemy") != null, 20f));
        return GameObject.FindWithTag("Enemy").GetComponent<MinionBehaviour>();
    }

    [Fact]
    public void F5_SubSummonersSendMinionsOrShootTheEnemiesInRange()
    {
        Classic();
        // Sub-summoners 1 and 2 are chosen. The right-hand one then shows its Model 2, and the
        // left-hand one sends a minion within the 6.2 seconds below.
        SaveDataManager.singleton.saveData.selectedSubSummonerIndex = new[] { 1, 2 };
        Battle();
        var left = GameObject.Find("LeftSubSummoner").GetComponent<SubSummonerBehaviour>();
        var right = GameObject.Find("RightSubSummoner").GetComponent<SubSummonerBehaviour>();
        Assert.True(right.transform.Find("Model 2").gameObject.activeSelf);
        EngineLoop.RunFor(6.2f);
        var sent = Allies().Single();
        Assert.Equal(left.transform.Find("SpawnPos").position, sent.transform.position);
        // The sent minion starts at the left sub-summoner's SpawnPos and heads for the main boss.
        Assert.Equal(MinionSpawner.singleton.mainBoss.transform.position, sent.bossPosition);

        var enemy = FirstEnemy();
        // An enemy entering the right sub-summoner's trigger puts its model into the attack state,
        // and the shot that follows targets that enemy.
        right.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        EngineLoop.RunFrames(1);
        var model = right.transform.Find("Model 2").GetComponent<Animator>();
        Assert.True(model.GetCurrentAnimatorStateInfo(0).IsName("attack"));
        ScriptableObject.CreateInstance<PlayerAttackAnimationBehaviour>().OnStateEnter(model, default, 0);
        EngineLoop.RunFor(0.6f);
        Assert.Same(enemy, Object.FindObjectsOfType<PlayerProjectileBehaviour>().Single().targetBehaviour);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void F6_TheBossFightEndsInAWinWhenTheMainBossDiesAfterItsGuards()
    {
        Classic();
        SelectedStage.instance.selectedBossIndex = 0;
        Battle(difficulty: 2);
        var spawner = MinionSpawner.singleton;
        BossBehaviour main = spawner.mainBoss, left = spawner.leftBoss, right = spawner.rightBoss;
        EngineLoop.RunFor(2.5f);
        // While its guards live, the main boss ignores damage: 100 damage leaves its HP at 1000.
        main.TakeDamage(100);
        Assert.Equal(1000, main.bossHP);

        Hold(land, 0.6f);
        var minion = Allies().Single();
        // The minion's trigger meets the right guard. The attack state, entered by hand, lands a
        // hit that leaves the guard at 295 HP.
        minion.SendMessage("OnTriggerEnter", right.GetComponent<Collider>());
        ScriptableObject.CreateInstance<MinionAttackAnimationBehaviour>().OnStateEnter(minion.GetComponentInChildren<Animator>(), default, 0);
        EngineLoop.RunFor(0.6f);
        Assert.Equal(295, right.bossHP);

        BossSkillManager.instance.CastSkill1();
        EngineLoop.RunFor(0.6f);
        var fireball = Object.FindObjectsOfType<SkillProjectileNEW>().Single();
        // The boss's fireball hitting the hero's collider takes health from 300 to 250.
        fireball.SendMessage("OnTriggerEnter", PlayerStat.instance.GetComponent<Collider>());
        Assert.Equal(250f, PlayerStat.instance.health);

        left.Kill();
        right.Kill();
        EngineLoop.RunFor(1.2f);
        Assert.False(left.gameObject.activeSelf);
        // 1.2 seconds after both guards die, the left guard is inactive and the hero's health is
        // 290, up from 250.
        Assert.Equal(290f, PlayerStat.instance.health);
        main.Kill();
        Assert.False(main.alive);
        // The main boss's death ends the game within 1.2 seconds and counts quest 2. The Win scene
        // then follows within 8 seconds.
        EngineLoop.RunFor(1.2f);
        Assert.True(PlayerStat.instance.gameEnded);
        Assert.Equal(1, SaveDataManager.singleton.saveData.activeQuestSaveDatas[2].currentCount);
        Assert.True(SelectedStage.instance.wonStage);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Win", 8f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void F7_PauseFreezesTheTimerRetrySpendsStaminaAndQuitGoesHome()
    {
        Classic();
        Battle();
        var save = SaveDataManager.singleton.saveData;
        var stamina = PlayStamina.singleton;
        var ui = UIController.instance;
        var timer = InGameTime.instance;
        EngineLoop.RunFor(1.5f);
        // Minute and second labels are read together. Pausing for 2 seconds leaves them at 02:58,
        // and resuming restores a time scale of 1.1.
        Assert.Equal("02:58", timer.MinuteLabel.text + timer.SecondLabel.text);
        ui.pausebtn();
        EngineLoop.RunFor(2f);
        Assert.True(ui.pauseMenu.activeSelf);
        Assert.Equal("02:58", timer.MinuteLabel.text + timer.SecondLabel.text);
        ui.resumeBtn();
        Assert.Equal(1.1f, Time.timeScale);

        ui.retryBtn();
        // A retry spends one stamina of world 0, leaving 4, and reloads U_Lv2. The new scene has
        // its own UIController, so the local variable is refreshed.
        Assert.Equal(4, stamina.GetWorldCurrentStamina(0));
        EngineLoop.RunFor(3f);
        Assert.Equal("U_Lv2", SceneManager.GetActiveScene().name);
        Assert.NotSame(ui, UIController.instance);
        ui = UIController.instance;

        // With world stamina drained to 0 and one diamond, a retry opens the recover panel.
        // Accepting spends the diamond and refills stamina.
        stamina.ConsumeWorldStamina(0, 4);
        save.totalDiamond = 1;
        ui.retryBtn();
        Assert.True(ui.recoverStaminaPanel.activeSelf);
        ui.RecoverWorldStaminaYes();
        Assert.Equal(0, save.totalDiamond);
        Assert.True(stamina.GetWorldCurrentStamina(0) > 0);

        ui.quitBtn();
        EngineLoop.RunFor(3f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.errors);
    }

    /// <summary>Everything a win can add to the save: currencies, cards, pieces and unlocks.</summary>
    static int Wealth(SaveData save)
    {
        // Each unlock counts as 1 and each currency unit as 1. For example, 100 gold, 50 soul and
        // one unlocked summoner with no cards or pieces total 151. Any single loot therefore
        // raises the sum by at least one, which F8 relies on to check three loots.
        return save.totalGold + save.totalSoul + save.summonerData.Sum(d => d.totalCard + (d.unlocked ? 1 : 0) + d.minionData.Sum(m => m.totalPieces + (m.unlocked ? 1 : 0)))
            + save.enhancementData.Sum(e => e.totalPieces + (e.unLocked ? 1 : 0));
    }

    [Fact]
    public void F8_AQuickFullHealthWinGivesThreeStarsAndThreeLootsIntoTheSave()
    {
        Classic();
        Battle();
        var save = SaveDataManager.singleton.saveData;
        int wealth = Wealth(save);
        EngineLoop.RunFor(2.5f);
        // As in F6 and D2, 2.5 seconds pass before the main boss is killed.
        MinionSpawner.singleton.mainBoss.Kill();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Win", 10f));
        EngineLoop.RunFrames(1);
        // A quick win at full health gives 3 stars and sets the perfect-score flag of underworld
        // stage 0.
        Assert.Equal(3, SelectedStage.instance.wonStarRank);
        Assert.True(save.underworldStagePerfectScore[0]);
        // The 6 seconds pass before the win screen's stars, loot amounts and continue button are
        // checked.
        EngineLoop.RunFor(6f);
        var win = Object.FindObjectOfType<WinMenuController>();
        Assert.All(win.stars, star => Assert.True(star.activeSelf));
        Assert.All(win.amountText, text => Assert.StartsWith("x ", text.text));
        Assert.True(win.continueButton.interactable);
        Assert.True(Wealth(save) >= wealth + 3);
        // The save file is read back from disk; an equal wealth shows that the loot was written,
        // not just held in memory.
        var saved = SaveFileManager.singleton.ReadSaveFile<SaveData>(Application.persistentDataPath + "/tsdata.dat");
        Assert.Equal(Wealth(save), Wealth(saved));

        win.returnBtn();
        EngineLoop.RunFor(1f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.errors);
    }

    [Theory]
    [InlineData(0.7f, 60f, 2)]
    [InlineData(0.4f, 30f, 1)]
    public void StarRankNeedsTheHpLeftWithinTheTimeOfEachStar(float hpRatio, float usedTime, int stars)
    {
        Classic();
        // EndGameDetails is added with the values before Win loads. The Win scene then rates 0.7
        // HP in 60 seconds as 2 stars and 0.4 HP in 30 seconds as 1 star, both in the rank and in
        // the stars shown.
        var details = Add<EndGameDetails>();
        details.hpRatio = hpRatio;
        details.usedTime = usedTime;
        Load("Win");
        Assert.Equal(stars, SelectedStage.instance.wonStarRank);
        EngineLoop.RunFor(6f);
        Assert.Equal(stars, Object.FindObjectOfType<WinMenuController>().stars.Count(star => star.activeSelf));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void ManaNeverGoesBelowZeroSummonsAndSkillsWaitForIt()
    {
        Classic();
        Battle();
        var stat = PlayerStat.instance;
        // Spending all but 5 leaves mana too low for the 0.6 second summon, which shows "No mana"
        // instead. The skill does not go on standby either.
        stat.ConsumeMana(stat.mana - 5);
        Hold(land, 0.6f);
        Assert.Empty(Allies());
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "No mana");
        SkillButtons()[0].PrepareSkill();
        Assert.False(SkillButtons()[0].isOnStandby);
        // Mana stays within 5 to 7, so the failed summon and the failed skill spent nothing.
        Assert.InRange(stat.mana, 5, 7);
        // After 3 seconds mana suffices for the summon, and it ends within 0 to 5, never below
        // zero.
        EngineLoop.RunFor(3f);
        Hold(land, 0.6f);
        Assert.Single(Allies());
        Assert.InRange(stat.mana, 0, 5);
        Assert.Empty(EngineLoop.errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheBattleIsLostWhenTimeRunsOutOrTheHeroFalls(bool timeOut)
    {
        Classic();
        Battle(timerSeconds: 20);
        // A 20 second timer run for 20.5 seconds reaches 00:00. A 300 HP hit fells the hero first,
        // and the clock then reads 00:19.
        if (timeOut) EngineLoop.RunFor(20.5f);
        else PlayerStat.instance.ReduceHP(300);
        Assert.True(UIController.instance.LosePanel.activeSelf);
        Assert.False(UIController.instance.WinPanel.activeSelf);
        Assert.Equal(timeOut ? "00:00" : "00:19", InGameTime.instance.MinuteLabel.text + InGameTime.instance.SecondLabel.text);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Lose", 8f));
        Assert.False(SelectedStage.instance.wonStage);
        Assert.Empty(EngineLoop.errors);
    }

    /// <summary>The hero falls; the lose screen follows.</summary>
    static LoseMenuController Lose()
    {
        // 1000 is well above the hero's 300 health, so one call always ends the fight.
        PlayerStat.instance.ReduceHP(1000);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Lose", 8f));
        EngineLoop.RunFrames(1);
        return Object.FindObjectOfType<LoseMenuController>();
    }

    [Fact]
    public void F7_TheLoseScreenRetriesForOneStaminaAndGoesHome()
    {
        Home();
        MenuUiManager.singleton.OpenWorld();
        MenuUiManager.singleton.SelectWorld(0);
        MenuUiManager.singleton.OpenWorldPath();
        MenuUiManager.singleton.OpenMatchPanel(GameObject.Find("U_Lv2").GetComponent<StageDetails>());
        MenuUiManager.singleton.StartMatch();
        // The stage is reached through the home menus, as a player would; the wait ends once the
        // scene is U_Lv2 and the game is ready.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "U_Lv2" && GameStarter.singleton.gameIsReady, 5f));
        int stamina = PlayStamina.singleton.GetWorldCurrentStamina(0);
        var lose = Lose();
        Assert.Equal("YOU LOSE!", Get<Text>(lose, "bossSpeechText").text);
        lose.retryLevel();
        // Retrying from the lose screen costs exactly one stamina of world 0.
        Assert.Equal(stamina - 1, PlayStamina.singleton.GetWorldCurrentStamina(0));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "U_Lv2", 3f));
        // 3 seconds pass in the reloaded stage before the hero falls a second time, this time
        // leading back home.
        EngineLoop.RunFor(3f);
        Lose().returnLevel();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 3f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void D2_TheCnyBattleWonAddsEventCurrencyAndGoesBackToTheEventRoom()
    {
        Home();
        var menu = MenuUiManager.singleton;
        menu.OpenEventPanel();
        menu.OpenCnyEventRoom();
        // The CNY room starts at full energy, 5 of 5. Starting the battle at difficulty 1 leaves 4
        // event stamina in slot 0.
        Assert.Equal("5/5", Get<Text>(menu, "cnyEnergyText").text);
        menu.OpenCnyMatchPanel();
        menu.ChangeCnyMatchDifficulty(1);
        menu.StartCnyBattle();
        Assert.True(SelectedStage.instance.isEvent);
        Assert.Equal(1, SelectedStage.instance.selectedDifficulty);
        Assert.Equal(4, PlayStamina.singleton.GetEventCurrentStamina(0));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "CNY01" && GameStarter.singleton.gameIsReady, 5f));
        EngineLoop.RunFor(2.5f);
        MinionSpawner.singleton.mainBoss.Kill();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Win", 10f));
        EngineLoop.RunFrames(1);
        var save = SaveDataManager.singleton.saveData;
        // The win adds 10 event currency to slot 0, in memory and in the save file alike.
        Assert.Equal(10, save.eventCurrency[0]);
        Assert.Equal(10, SaveFileManager.singleton.ReadSaveFile<SaveData>(Application.persistentDataPath + "/tsdata.dat").eventCurrency[0]);
        Object.FindObjectOfType<WinMenuController>().returnBtn();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 3f));
        EngineLoop.RunFrames(2);
        // Two frames after Home loads, the CNY event room is open again.
        Assert.True(Get<GameObject>(MenuUiManager.singleton, "cnyEventUiParent").activeSelf);
        Assert.Empty(EngineLoop.errors);
    }

    static T Get<T>(object owner, string field)
    {
        // Only private instance fields declared on the owner's own type are found. A public field,
        // a private field of a base class or a misspelt name makes GetField give null, and the
        // GetValue call then throws NullReferenceException.
        return (T)owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>Gives the scene's dialogue box one line per dialogue (its own name), so each waits for a tap.</summary>
    static void Lines(params string[] names)
    {
        // Set replaces the private dialogues array of this scene's DialogueManager. Each entry's
        // only sentence is its own name, so Lines("Fight Bomoh") shows exactly "Fight Bomoh", and
        // the text on screen tells which dialogue fired.
        Set(DialogueManager.instance, "dialogues", names.Select(n => new Dialogue { name = n, sentences = new[] { n } }).ToArray());
    }

    /// <summary>Waits for the dialogue box to show a line, taps it away and answers the line.</summary>
    static string Say(float maxSeconds = 12f)
    {
        // Waits up to maxSeconds of game time for the panel, and reads the sentence before
        // BtnNextSentence advances it.
        Assert.True(EngineLoop.RunUntil(() => Get<GameObject>(DialogueManager.instance, "dialoguePanel").activeSelf, maxSeconds));
        string line = Get<Text>(DialogueManager.instance, "sentenceText").text;
        DialogueManager.instance.BtnNextSentence();
        return line;
    }

    /// <summary>
    /// Tutorials(1, "Projectile") gives "Tutorial 1" and "Tutorial Projectile".
    /// </summary>
    static string[] Tutorials(params object[] steps) { return steps.Select(s => "Tutorial " + s).ToArray(); }

    [Fact]
    public void E1_E4_AFirstStartLeadsThroughTheTutorialHomeFirstBattleAndWinToHome()
    {
        Start();
        // A first start with a fresh save reaches Tutorial_Home within 6 seconds. Lines is called
        // again after each scene load, since each scene has its own DialogueManager.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Tutorial_Home", 6f));
        EngineLoop.RunFrames(1);
        Lines(Tutorials(1, 2, 3, 4));
        var home = Object.FindObjectOfType<HomeTutorialManager>();
        Assert.Equal("Tutorial 1", Say());
        home.BtnShowWorldIndicator();
        Assert.Equal("Tutorial 2", Say());
        home.BtnShowStageIndicator();
        Assert.Equal("Tutorial 3", Say());
        home.BtnShowStartIndicator();
        Assert.Equal("Tutorial 4", Say());
        // After the fourth line the start blocker is off, so the battle can be loaded.
        Assert.False(Get<GameObject>(home, "startBlocker").activeSelf);
        home.BtnLoadBattleScene();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Tutorial_Battle", 5f));

        Lines(Tutorials(5, 6, 7, 8, "Projectile", "Projectile Kill", 9, 10, 11, 12, 13, 14, 15));
        var guide = BattleTutorialManager.singleton;
        Assert.Equal("Tutorial 5", Say());
        Hold(land, 0.6f);
        Assert.True(guide.firstMinionSpawned);
        Assert.Equal("Tutorial 6", Say());
        Assert.Equal("Tutorial 7", Say());
        guide.PtrDisableMinionHighlight();
        Assert.Equal("Tutorial 8", Say());
        guide.PtrDisableMinionHighlight();
        Assert.Equal("Tutorial Projectile", Say());
        var attackState = ScriptableObject.CreateInstance<PlayerAttackAnimationBehaviour>();
        // The hero keeps shooting until the tutorial's second minion dies; each shot is delivered
        // to whichever target the projectile holds.
        while (guide.secondMinion.alive)
        {
            Touch(land, TouchPhase.Began);
            Touch(land, TouchPhase.Ended);
            Assert.True(PlayerStat.instance.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("attack"));
            attackState.OnStateEnter(PlayerStat.instance.playerAnimator, default, 0);
            EngineLoop.RunFor(0.6f);
            var shot = Object.FindObjectsOfType<PlayerProjectileBehaviour>().Single();
            shot.SendMessage("OnTriggerEnter", shot.targetBehaviour.GetComponent<Collider>());
        }
        // The four lines must come in this order.
        Assert.Equal(Tutorials("Projectile Kill", 9, 10, 11), new[] { Say(), Say(), Say(), Say() });
        // A 1.1 second hold summons the next minion and leads to the skill tutorial.
        Hold(land, 1.1f);
        Assert.Equal("Tutorial 12", Say());
        var skill = SkillButtons().Single();
        skill.PrepareSkill();
        guide.BtnHideSkill1Indicator();
        Assert.Equal("Tutorial 13", Say());
        EngineLoop.RunFor(0.3f);
        Touch(land, TouchPhase.Began);
        Touch(land, TouchPhase.Ended);
        EngineLoop.RunFor(0.6f);
        // The skill's projectile is delivered to the main boss's collider; BtnKillBoss then ends
        // the tutorial fight.
        Object.FindObjectsOfType<SkillProjectileNEW>().Single().SendMessage("OnTriggerEnter", MinionSpawner.singleton.mainBoss.GetComponent<Collider>());
        Assert.Equal("Tutorial 14", Say());
        guide.BtnKillBoss();
        Assert.Equal("Tutorial 15", Say());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Tutorial_Win", 8f));

        var save = SaveDataManager.singleton.saveData;
        Lines(Tutorials(16));
        Assert.Equal("Tutorial 16", Say());
        // The tutorial win gives 100 gold and 50 soul.
        Assert.Equal(100, save.totalGold);
        Assert.Equal(50, save.totalSoul);
        Object.FindObjectOfType<WinMenuController>().returnLevel();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Tutorial_Home2", 3f));

        Lines(Tutorials(17, 18, 20, 21, 22, 24, 25, 26, 27));
        var home2 = Home2TutorialManager.singleton;
        var summonerUi = SummonerUIManager.singleton;
        Assert.Equal("Tutorial 17", Say());
        home2.BtnViewSummoner(1);
        Assert.Equal("Taoist", Get<Text>(home2, "summonerName").text);
        home2.BtnSelectSummoner();
        Assert.Equal("Tutorial 18", Say());
        summonerUi.BtnViewSummoner(1);
        home2.BtnStartDialogue20WithDelay();
        Assert.Equal("Tutorial 20", Say());
        Object.FindObjectsOfType<ViewMinionDetailButton>().Single(b => b.minionIndex == 0).ViewMinionDetail();
        Assert.Equal("Tutorial 21", Say());
        // Unlocking the Taoist's first minion costs 10 soul, 50 down to 40, and puts the minion at
        // level 2.
        summonerUi.BtnUnlockMinion();
        var minion = SummonerManager.singleton.summonerList[1].minion[0];
        Assert.Equal(2, minion.level);
        Assert.Equal(40, save.totalSoul);
        home2.BtnStartDialogue22WithDelay();
        Assert.Equal("Tutorial 22", Say());
        home2.BtnEnableGoldRewardIndicator();
        EngineLoop.RunFor(1f);
        // Once the reward manager has the server time, touching the first summoner reward gives 10
        // gold, bringing gold to 110.
        Assert.True(RewardManager.singleton.canGetServerTime);
        Touch(GameObject.Find("SummonerReward 1").transform.position, TouchPhase.Began);
        Assert.Equal(110, save.totalGold);
        Assert.Equal("Tutorial 24", Say());
        EngineLoop.RunFor(1f);
        // The chest adds 200 gold and 8 diamonds and unlocks the Taoist's second minion.
        Touch(GameObject.Find("Chest").transform.position, TouchPhase.Began);
        Assert.Equal(100 + 10 + 200, save.totalGold);
        Assert.Equal(8, save.totalDiamond);
        Assert.True(save.summonerData[1].minionData[1].unlocked);
        // The reward screen is stepped through with five taps, one second apart.
        for (int step = 0; step < 5; step++)
        {
            EngineLoop.RunFor(1f);
            RewardManager.singleton.BtnGetReward();
        }
        Assert.Equal("Tutorial 25", Say());
        home2.BtnEnableBuyIndicator();
        Assert.Equal("Tutorial 26", Say());
        // The premium tutorial reward spends all 8 diamonds.
        RewardManager.singleton.GetPremiumTutorialReward();
        Assert.Equal(0, save.totalDiamond);
        for (int step = 0; step < 5; step++)
        {
            EngineLoop.RunFor(1f);
            RewardManager.singleton.BtnGetReward();
        }
        Assert.Equal("Tutorial 27", Say());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 4f));
        // The file written by the tutorial's end clears firstTime, unlocks and selects summoner 1,
        // and keeps 310 gold and 0 diamonds.
        var saved = SaveFileManager.singleton.ReadSaveFile<SaveData>(Application.persistentDataPath + "/tsdata.dat");
        Assert.False(saved.firstTime);
        Assert.True(saved.summonerData[1].unlocked);
        Assert.Equal(1, saved.selectedSummonerIndex);
        Assert.Equal(310, saved.totalGold);
        Assert.Equal(0, saved.totalDiamond);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void E6_BossesSpeakBeforeTheFightAfterALossAndWhenFirstBeaten()
    {
        Classic();
        Battle(scene: "U_Lv2");
        Lines("Fight Bomoh", "Win Bomoh");
        // A StageDetails with an easy loot list id is made the selected stage before the
        // DialogueController is added. The boss's fight line then shows within 1 second.
        var stage = new GameObject("Stage", typeof(Button)).AddComponent<StageDetails>();
        stage.easyLootListId = "UW_STAGE2_EASY";
        Statics.selectedStageDetail = stage;
        var boss = Add<DialogueController>();
        Assert.Equal("Fight Bomoh", Say(1f));
        // After a loss, the boss speaks the dialogue named Win Bomoh; it speaks it again when
        // beaten on a stage not yet completed.
        boss.LoseDialogue();
        Assert.Equal("Win Bomoh", Say(1f));
        EngineLoop.RunFor(2f);
        MinionSpawner.singleton.mainBoss.Kill();
        Assert.Equal("Win Bomoh", Say(1f));

        // With stage index 1 marked completed, killing the boss brings no dialogue within 1
        // second.
        SaveDataManager.singleton.saveData.underworldStageCompleted[1] = true;
        Battle(scene: "U_Lv2");
        Lines("Win Bomoh");
        EngineLoop.RunFor(2f);
        MinionSpawner.singleton.mainBoss.Kill();
        Assert.False(EngineLoop.RunUntil(() => Get<GameObject>(DialogueManager.instance, "dialoguePanel").activeSelf, 1f));
        // The static selection is cleared so later tests do not start with this stage selected.
        Statics.selectedStageDetail = null;
        Assert.Empty(EngineLoop.errors);
    }
}
