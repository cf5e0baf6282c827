// The N battle "gameplayN" (jobs G1 to G8, E5) and the arena fight "arenaN" (D6) through the host's scenes, then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each fact builds its scene through the same chain: Start launches the fake game server and first
/// scene, ThroneRoom waits for the home's databases, and Battle presses the home's buttons into a
/// match. The facts then act through screen taps, direct calls and reflection, and check
/// EngineLoop.errors so that any engine error logged on the way fails the fact.
/// </summary>
public class BattleNTests : GameTest
{
    /// <summary>
    /// Created on the first Start and reused by later Start calls in the same fact; the arena fact
    /// assigns it directly. Dispose stops it.
    /// </summary>
    GameServer server;

    public override void Dispose()
    {
        base.Dispose();
        // The null check covers a fact that ends before any server was assigned.
        server?.Stop();
    }

    /// <summary>
    /// These accessors read the current instance at every use, so after a LoadScene they follow
    /// whatever the new scene holds rather than a stale reference.
    /// </summary>
    static SaveDataN Save => SaveDataManagerN.instance.saveData;
    static TouchHandlerN Touch => TouchHandlerN.instance;
    static EnemyBossBehaviour Boss => EnemyBossBehaviour.instance;
    /// <summary>
    /// FindObjectOfType runs on each read, so this is null until the battle has spawned a summoner;
    /// LoseBattle waits on exactly that.
    /// </summary>
    static SummonerBehaviourN Summoner => UnityEngine.Object.FindObjectOfType<SummonerBehaviourN>();

    /// <summary>
    /// Reads a field of any access level by reflection, searching the runtime type first and then
    /// each base type, since GetField with NonPublic does not return private fields declared on a
    /// base class. An absent field throws ArgumentException naming it; the unboxing cast needs T to
    /// match the field's type exactly, so Get&lt;float&gt; on an int field throws
    /// InvalidCastException.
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

    static HomeUiManager Home => HomeUiManager.instance;

    /// <summary>The first scene (of the start given), its splash left out unless _splash; the battle's saves to the game server are left out.</summary>
    void Start(string _sceneName = "Home", bool _splash = false)
    {
        // Reusing the server means the fact's second Start keeps the data the first one stored.
        server = server ?? GameServer.Start();
        // Set before the first scene loads, so the game's client sees this server's address.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Scenes.RegisterAll();
        Scenes.FirstScene(_sceneName);
        // Destroying the Preloader object skips the splash; _splash keeps it, as the tutorial fact
        // needs.
        if (!_splash) UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<Preloader>().gameObject);
        // They are the server client's jobs.
        SQLManagerN.instance.offlineMode = true;
    }

    /// <summary>The first scene, then the N home until its catalogues are in.</summary>
    void ThroneRoom()
    {
        Start();
        var wait = System.Diagnostics.Stopwatch.StartNew();
        // Waits up to 5 s of real time for the server time, one frame and 1 ms sleep per pass; on
        // timeout it goes on without failing.
        while (!ServerTimeGetter.singleton.serverTimeReceived && wait.ElapsedMilliseconds < 5000) { EngineLoop.Frame(); System.Threading.Thread.Sleep(1); }
        SceneManager.LoadScene("throneRoomN");
        // The result of RunUntil is not checked here, so a database that never initializes does
        // not fail at this point.
        EngineLoop.RunUntil(() => BossDatabase.instance.Initialized && SummonerDatabaseN.instance.Initialized, 5f);
    }

    /// <summary>The battle (or _scene) that woke: its skills are pooled.</summary>
    static bool BattleWoke(string _scene = "gameplayN") => SceneManager.GetActiveScene().name == _scene && Touch != null && Get<Array>(Touch, "activeSkillsPooled").GetValue(1) != null;

    /// <summary>
    /// The N home, then summoner_1 with summoner_2 in support, world 0, its first stage (or the stage index given) at
    /// the difficulty given, started from the match panel; then gameplayN until its battle woke.
    /// </summary>
    void Battle(Action<SaveDataN> _save = null, Difficulty _difficulty = Difficulty.easy, int _stage = 0)
    {
        ThroneRoom();
        // Set before _save runs so a callback can override it; the refill facts count on 10
        // diamonds dropping to 5.
        Save.diamond = 10;
        // The callback runs after ThroneRoom, so the databases it may touch are initialized.
        _save?.Invoke(Save);
        Home.SelectSummoner("summoner_1");
        Home.SelectSupport1("summoner_2");
        GameObject.Find("World1").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // Button names are one-based: _stage 0 presses UW_Stage1, _stage 1 presses UW_Stage2.
        GameObject.Find("UW_Stage" + (_stage + 1)).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Home.ChangeDifficulty((int)_difficulty);
        Home.StartMatch();
        EngineLoop.RunUntil(() => BattleWoke(), 5f);
    }

    /// <summary>
    /// Tap maps world z to screen y, so spawnArea sits 10 units below the point that maps to the
    /// screen centre.
    /// </summary>
    static readonly Vector3 land = Vector3.zero, spawnArea = new Vector3(0, 0, -10);

    /// <summary>A finger put down on the screen over a point of the field, for one frame.</summary>
    static void Tap(Vector3 _world)
    {
        // An orthographic camera shows 2 × orthographicSize world units from bottom to top; for
        // example, a 1000 px screen with size 10 gives 50 px per unit.
        float pixelsPerUnit = Screen.height / (2 * Camera.main.orthographicSize);
        // The mapping ignores the camera's own position, treating world x and z as offsets from
        // the screen centre. Screen.width / 2 is integer division, so an odd width rounds down.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2 + _world.x * pixelsPerUnit, Screen.height / 2 + _world.z * pixelsPerUnit) });
        EngineLoop.Frame();
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so deactivated minions are not counted.
    /// </summary>
    static MinionBehaviourN[] Minions(string _tag) => UnityEngine.Object.FindObjectsOfType<MinionBehaviourN>().Where(m => m.CompareTag(_tag)).ToArray();

    /// <summary>Charges a first-tier minion with taps on the land, then summons it with a tap on the circle at _x.</summary>
    static MinionBehaviourN Summon(float _x = 0)
    {
        // Four taps, not three, because tap progress drains every frame.
        for (int i = 0; i < 4; i++) Tap(land);
        Touch.ReadySpawnMinion(0);
        Tap(spawnArea + new Vector3(_x, 0, 0));
        // Single throws when no minion, or more than one, stands within 0.01 of _x, as happens if
        // two are summoned at the same x.
        return Minions("AllyMinion").Single(m => Mathf.Abs(m.transform.position.x - _x) < 0.01f);
    }

    /// <summary>Every card the player holds: summoner levels and pieces, minion pieces.</summary>
    static float Cards() => SummonerDatabaseN.instance.summoners.Sum(x => x.level + x.cardPieceAmount) + MinionDatabaseN.instance.minions.Sum(m => m.cardPieceAmount);

    static WinSceneManager Win => UnityEngine.Object.FindObjectOfType<WinSceneManager>();
    /// <summary>
    /// Stamina entry 0 is the one the facts' matches spend; the retry figures below imply a full
    /// value of 30, such as 30 − 3 − 3 = 24.
    /// </summary>
    static StaminaN WorldStamina => StaminaDatabase.instance.staminas[0];

    /// <summary>Wins the battle and waits for the win screen's count-up to end.</summary>
    static void WinBattle()
    {
        // The same 3.2 s of game time the other facts let pass before striking.
        EngineLoop.RunFor(3.2f);
        // 10000 is more than the easy boss's 5000, and the boss falls only once its health drops
        // below zero.
        Boss.Damaged(10000);
        // Waits for the continue button to turn interactable, which marks the end of the count-up;
        // the result is not asserted.
        EngineLoop.RunUntil(() => Win != null && Get<UnityEngine.UI.Button>(Win, "continueBtn").interactable, 10f);
    }

    static LoseMenuController Lose => UnityEngine.Object.FindObjectOfType<LoseMenuController>();

    /// <summary>Loses the battle (as the boss's shots would) and waits for the lose screen.</summary>
    static void LoseBattle()
    {
        EngineLoop.RunUntil(() => Summoner != null, 5f);
        EngineLoop.RunFor(3.2f);
        // 10000 is well past the summoner's 1000 health.
        Summoner.Damaged(10000);
        EngineLoop.RunUntil(() => Lose != null, 2f);
        // One more frame after the lose screen appears, before the caller presses its buttons.
        EngineLoop.RunFrames(1);
    }

    [Fact]
    public void StageBuildsTheSceneryBossAndSummoner()
    {
        Battle();

        // Checked once before the asserts and once after, so errors from building the scene are
        // kept apart from errors raised while reading it.
        Assert.Empty(EngineLoop.errors);
        Assert.Equal("gameplayN", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Land"));
        Assert.NotNull(GameObject.Find("SpawnArea"));
        // "health" is the configured value; the damage facts read the separate currentHealth
        // field.
        Assert.Equal(5000, Get<float>(Boss, "health"));
        Assert.NotNull(Get<Animator>(Boss, "myAnimator"));
        Assert.Equal(1000, Get<float>(Summoner, "health"));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TapsChargeAMinionThatATapOnTheCircleOrAQuickSecondPressSummons()
    {
        Battle();
        EngineLoop.RunFor(3.2f);
        float mana = Summoner.GetCurrentMana();

        // Tap progress drains a little each frame, so three taps fall just short of the three a charge needs.
        for (int i = 0; i < 4; i++) Tap(land);
        // Four taps give one charge, shown as "1" in slot 0's counter.
        Assert.Equal("1", Get<UnityEngine.UI.Text[]>(Touch, "minionChargeCountText")[0].text);
        Touch.ReadySpawnMinion(0);
        Tap(spawnArea);

        MinionBehaviourN minion = Assert.Single(Minions("AllyMinion"));
        // The minion stands on the circle at z = −10, the spawnArea point the tap aimed at.
        Assert.Equal(-10, minion.transform.position.z, 3);
        // Summoning also registers the minion in the boss's target list.
        Assert.Contains(minion.transform, Get<System.Collections.Generic.List<Transform>>(Boss, "enemies"));
        Assert.True(Summoner.GetCurrentMana() < mana);
        // The charge indicator hides once its only charge is used.
        Assert.False(Get<GameObject[]>(Touch, "minionChargeCount")[0].activeSelf);
        // A burst of level 0 is one plain shot, after which the shot count starts over.
        Set(Boss, "burstProjectileChances", new float[] { 1, 0, 0, 0, 0, 0 });
        // One short of the threshold, so the boss's next shot is the burst, and the count then
        // returns to 0.
        Set(Boss, "currentShootCount", Get<float>(Boss, "shootCountTillBurstChance") - 1);
        Assert.True(EngineLoop.RunUntil(() => Get<float>(Boss, "currentShootCount") == 0, 3f));

        for (int i = 0; i < 4; i++) Tap(land);
        Touch.ReadySpawnMinion(0);
        // The second ReadySpawnMinion summons without a tap, so there are two allies.
        Touch.ReadySpawnMinion(0);
        Assert.Equal(2, Minions("AllyMinion").Length);
        EngineLoop.RunFor(1f);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TapsShootTheEnemyMinionsBurstEverySixthAndRegainMana()
    {
        Battle();
        // Enemy minions arrive over time; up to 15 s of game time is allowed.
        Assert.True(EngineLoop.RunUntil(() => Touch.enemies.Count > 0, 15f));
        MinionBehaviourN enemy = Touch.enemies[0].GetComponent<MinionBehaviourN>();
        // Spending 50 first lowers mana so the rise after the tap can be measured.
        Summoner.UseMana(50);
        float mana = Summoner.GetCurrentMana();

        Tap(land);
        // A tap gives 0.1 mana on top of the regeneration's 2 a second (1/15 in a frame).
        Assert.Equal(mana + 0.1f + 2f / 30, Summoner.GetCurrentMana(), 3);
        ProjectileN shot = Assert.Single(UnityEngine.Object.FindObjectsOfType<ProjectileN>().Where(p => p.CompareTag("SummonerProjectile")));
        float health = Get<float>(enemy, "currentHealth");
        // SendMessage calls the projectile's trigger handler as a real contact would.
        shot.SendMessage("OnTriggerEnter", enemy.GetComponentInChildren<CapsuleCollider>());
        // One tap shot takes 50 health.
        Assert.Equal(health - 50, Get<float>(enemy, "currentHealth"), 3);

        // Five more taps make six in all: the burst level reads "2" and the charge fill starts
        // again at 0.
        for (int i = 0; i < 5; i++) Tap(land);
        Assert.Equal("2", Get<UnityEngine.UI.Text>(Touch, "burstLevelText").text);
        Assert.Equal(0, Get<UnityEngine.UI.Image>(Touch, "projectileChargeFill").fillAmount);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void EachSkillKindCastsForManaAndStrikes()
    {
        // Level 5 unlocks the second active skill.
        Battle(_s => { for (int i = 0; i < 4; i++) SummonerDatabaseN.instance.GetSummonerWithId("summoner_1").LevelUp(); });
        Assert.True(EngineLoop.RunUntil(() => Touch.enemies.Count > 0, 15f));
        MinionBehaviourN enemy = Touch.enemies[0].GetComponent<MinionBehaviourN>();
        float enemyHealth = Get<float>(enemy, "currentHealth"), mana = Summoner.GetCurrentMana();

        // Skill slot 0 costs 20 mana, taken at the moment of the cast.
        Touch.CastSkill(0);
        Assert.Equal(mana - 20, Summoner.GetCurrentMana(), 3);
        SkillProjectileBehaviour[] projectiles = null;
        Assert.True(EngineLoop.RunUntil(() => (projectiles = UnityEngine.Object.FindObjectsOfType<SkillProjectileBehaviour>()).Length == 2, 3f));
        // They fly to the boss, where the engine reports the contact.
        Assert.True(EngineLoop.RunUntil(() => projectiles.All(p => Vector3.Distance(p.transform.position, Boss.transform.position) < 1.5f), 3f));
        foreach (var projectile in projectiles) projectile.SendMessage("OnTriggerEnter", Boss.GetComponent<Collider>());
        // Two projectiles at 100 each: 5000 − 200 = 4800.
        Assert.Equal(5000 - 2 * 100, Get<float>(Boss, "currentHealth"), 3);

        Touch.CastSkill(1);
        SkillAoeBehaviour aoe = null;
        Assert.True(EngineLoop.RunUntil(() => (aoe = UnityEngine.Object.FindObjectOfType<SkillAoeBehaviour>()) != null, 3f));
        aoe.SendMessage("OnTriggerEnter", enemy.GetComponentInChildren<CapsuleCollider>());
        EngineLoop.RunFor(0.1f);
        // The area skill deals 80 within the 0.1 s that follow the contact.
        Assert.Equal(enemyHealth - 80, Get<float>(enemy, "currentHealth"), 3);

        // The same slots as a spawn and a buff skill.
        SkillN buff = SkillDatabase.instance.GetSkill("skill_1"), spawn = SkillDatabase.instance.GetSkill("skill_3");
        buff.type = SkillTypeN.buff;
        buff.prefab = Resources.Load<GameObject>("Prefabs/Skill/buff");
        buff.buffAllyLifetimeMult = 0.5f;
        spawn.type = SkillTypeN.spawn;
        spawn.prefab = Resources.Load<GameObject>("Prefabs/Skill/spawn");
        spawn.spawnMinionId = "minion_1";
        spawn.spawnMinionHealth = 300;
        spawn.spawnMinionLifeTime = 20;
        SceneManager.LoadScene("gameplayN");
        EngineLoop.RunUntil(() => Touch != null && Get<Array>(Touch, "activeSkillsPooled").GetValue(1) != null, 5f);
        EngineLoop.RunFor(3.2f);

        Touch.CastSkill(1);
        MinionBehaviourN summoned = null;
        Assert.True(EngineLoop.RunUntil(() => (summoned = Minions("AllyMinion").SingleOrDefault()) != null, 3f));
        // The summoned minion starts with spawnMinionHealth, not the minion's own health.
        Assert.Equal(300, Get<float>(summoned, "currentHealth"));
        Assert.Contains(summoned.transform, Get<System.Collections.Generic.List<Transform>>(Boss, "enemies"));
        // Mana just equal to the cost is enough, and all of it is spent.
        Summoner.UseMana(1000);
        Summoner.RestoreMana(buff.GetCurrentManaCost(), 0);
        Touch.CastSkill(0);
        Assert.Equal(0, Summoner.GetCurrentMana(), 3);
        SkillBuffBehaviour zone = null;
        Assert.True(EngineLoop.RunUntil(() => (zone = UnityEngine.Object.FindObjectOfType<SkillBuffBehaviour>()) != null, 3f));
        // OnTriggerEnter is public here, so it is called directly.
        zone.OnTriggerEnter(summoned.GetComponentInChildren<CapsuleCollider>());
        // A 20 s lifetime times buffAllyLifetimeMult 0.5 gives 10.
        Assert.Equal(10, Get<float>(summoned, "currentLifetime"), 3);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void SoulsOfFallenEnemiesCallInTheSupportWhoseMinionsTapsMultiply()
    {
        Battle();
        Assert.True(EngineLoop.RunUntil(() => Touch.enemies.Count > 0, 15f));
        // A fallen enemy leaves one ReturnSoul; Single throws if there are none or several.
        Touch.enemies[0].GetComponent<MinionBehaviourN>().Damaged(10000);
        ReturnSoul soul = UnityEngine.Object.FindObjectsOfType<ReturnSoul>().Single();
        // The soul reaching the summoner adds one soul and deactivates the soul object.
        soul.SendMessage("OnTriggerEnter", Summoner.GetComponent<Collider>());
        Assert.Equal(1, Summoner.GetCurrentSupportChargeSoul());
        Assert.False(soul.gameObject.activeSelf);
        AllySupportBehaviourN support = Touch.allySupportBehaviour;
        // With 1 soul the support does not start, and nothing is spent.
        support.StartSupportActiveTime(0);
        Assert.Equal(1, Summoner.GetCurrentSupportChargeSoul());

        Summoner.RestoreSupportCharge(29);
        // 1 + 29 = 30 souls is enough: the cast pauses the game at time scale 0 and spends all 30.
        support.StartSupportActiveTime(0);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Summoner.GetCurrentSupportChargeSoul());
        // A second press during the cast's 1 s opening spends no soul.
        Summoner.RestoreSupportCharge(30);
        support.StartSupportActiveTime(0);
        Assert.Equal(30, Summoner.GetCurrentSupportChargeSoul());
        // GetSupportSkillActived is passed as the condition.
        EngineLoop.RunUntil(support.GetSupportSkillActived, 2f);
        for (int i = 0; i < 4; i++) Tap(land);
        // While the support is active, four taps raise the first multiplier to 1 instead of
        // charging a minion.
        Assert.Equal(new[] { 1, 0, 0 }, support.multiplierValue);
        Assert.Equal("x1", support.supportCharge[0].multiplier[0].text);

        // The support's minion appears as the cast ends, time scale returns to 1, and the minion
        // is parented to the support.
        Assert.True(EngineLoop.RunUntil(() => Minions("AllyMinion").Length == 1, 15f));
        Assert.Equal(1, Time.timeScale);
        Assert.Same(support.transform, Minions("AllyMinion")[0].transform.parent);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TheBossFallsToAWinWithStarsOrTheSummonerFallsToALoss()
    {
        Battle();
        EngineLoop.RunFor(3.2f);
        // 500 of 1000 is the half mentioned below.
        Summoner.Damaged(500);
        Boss.Damaged(10000);

        Assert.True(Boss.IsDead());
        Assert.True(Statics.wonMatch);
        // One star for the win and one for the time left; the summoner is down to half health.
        Assert.Equal(2, Statics.starRewardedForMatch);
        // The win scene follows within 1 s of game time.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "winN", 1f));

        SceneManager.LoadScene("gameplayN");
        EngineLoop.RunUntil(() => Touch != null && Summoner != null, 5f);
        EngineLoop.RunFor(3.2f);
        // A hit that takes it to exactly 0 fells it.
        Summoner.Damaged(Get<float>(Summoner, "currentHealth"));
        Assert.True(Summoner.IsDead());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "loseN", 1f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void SubBossesShootMinionsInRangeAndShieldTheBossUntilTheyFall()
    {
        // Stage index 1, which presses UW_Stage2; that stage holds two sub-bosses.
        Battle(null, Difficulty.easy, 1);
        EngineLoop.RunFor(3.2f);
        EnemySubBossBehaviour[] towers = UnityEngine.Object.FindObjectsOfType<EnemySubBossBehaviour>();
        Assert.Equal(2, towers.Length);

        MinionBehaviourN minion = Summon();
        // A minion entering a tower's AttackRange trigger makes the tower shoot at it.
        towers[0].transform.Find("AttackRange").SendMessage("OnTriggerEnter", minion.GetComponentInChildren<CapsuleCollider>());
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ProjectileN>().Any(p => Get<Transform>(p, "target") == minion.transform), 3f));

        Touch.CastSkill(0);
        EngineLoop.RunFor(1.5f);
        // While the towers stand, the skill's projectiles aim only at them, never at the boss.
        Assert.All(UnityEngine.Object.FindObjectsOfType<SkillProjectileBehaviour>(), p => Assert.Contains(Get<Transform>(p, "target"), towers.Select(t => t.transform)));
        // 800 fells each tower.
        foreach (EnemySubBossBehaviour tower in towers) tower.Damaged(800);
        Assert.All(towers, t => Assert.True(t.IsDead()));

        EngineLoop.RunFor(5f);
        Touch.CastSkill(0);
        EngineLoop.RunFor(1.5f);
        // With both towers down, the same skill aims at the boss.
        Assert.All(UnityEngine.Object.FindObjectsOfType<SkillProjectileBehaviour>(), p => Assert.Same(Boss.transform, Get<Transform>(p, "target")));
        Assert.Empty(EngineLoop.errors);
    }

    static EventEnemyBehaviour EventBoss => UnityEngine.Object.FindObjectOfType<EventEnemyBehaviour>();

    /// <summary>The N home's event panel opened and its battle button pressed, until the event battle woke.</summary>
    static void EventBattle()
    {
        // GameObject.Find does not see inactive objects, so the panel is reached through
        // Transform.Find under the Canvas and activated before its button is pressed.
        GameObject panel = GameObject.Find("Canvas").transform.Find("ChristmasEventPanel").gameObject;
        panel.SetActive(true);
        panel.transform.Find("EventBattleButton1").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => BattleWoke("eventN"), 5f));
    }

    [Fact]
    public void TheEventBattleFromTheEventPanelCountsKillsBesideTheTimedEventBossAndItsWinsAddChristmasPoints()
    {
        ThroneRoom();
        EventBattle();
        Assert.True(Boss.isEvent);
        EventEnemyBehaviour eventBoss = EventBoss;
        Assert.Equal(3000, Get<float>(eventBoss, "health"));
        Assert.NotNull(Get<Animator>(eventBoss, "myAnimator"));
        // More than two enemy_minion_6 minions must be present before going on.
        Assert.True(EngineLoop.RunUntil(() => Touch.enemies.Count(e => e.name.StartsWith("enemy_minion_6")) > 2, 8f));
        Summon();
        // AddNewEnemy puts the ally into the event boss's target list, so its shots have a target.
        eventBoss.AddNewEnemy(Minions("AllyMinion")[0].transform);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ProjectileN>().Any(p => p.CompareTag("EnemySummonerProjectile") && Get<Transform>(p, "target") != null), 3f));
        // A burst of level 0 is one plain shot, after which the shot count starts over.
        Set(eventBoss, "burstProjectileChances", new float[] { 1, 0, 0, 0, 0, 0 });
        Set(eventBoss, "currentShootCount", Get<float>(eventBoss, "shootCountTillBurstChance") - 1);
        Assert.True(EngineLoop.RunUntil(() => Get<float>(eventBoss, "currentShootCount") == 0, 3f));
        ChristmasKill kills = UnityEngine.Object.FindObjectOfType<ChristmasKill>();
        int killed = kills.kill;
        Touch.enemies[0].GetComponent<MinionBehaviourN>().Damaged(10000);
        // Each enemy kill adds one to the kill counter, and the event data mirrors it.
        Assert.Equal(killed + 1, kills.kill);
        Assert.Equal(kills.kill, ChristmasEventData.instance.killAmount);

        // The stage's boss falls: it counts for a hundred kills; each kill is five points.
        float points = ChristmasEventData.instance.GetAccumulatedPoint() + 5 * (kills.kill + 100);
        Boss.Damaged(10000);
        Assert.True(EngineLoop.RunUntil(() => Win != null && Get<UnityEngine.UI.Button>(Win, "continueBtn").interactable, 10f));
        Assert.Equal("winEventN", SceneManager.GetActiveScene().name);
        Assert.Equal(points, ChristmasEventData.instance.GetAccumulatedPoint());
        // The kill count starts over after it is banked.
        Assert.Equal(0, ChristmasEventData.instance.killAmount);
        Win.transform.Find("continueBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "throneRoomN", 2f));
        EngineLoop.RunFrames(3);
        // An event win does not mark the first underworld stage as completed.
        Assert.False(SaveDataManagerN.instance.saveData.underworldStageCompleted[0]);

        // The timed event boss falls on its own, or outlasts the clock.
        EventBattle();
        EngineLoop.RunFor(3.2f);
        Summon();
        // 5000 is more than the event boss's 3000.
        EventBoss.Damaged(5000);
        Assert.True(EventBoss.IsDead());
        // This fall earns all three stars, and every ally minion dies with the boss.
        Assert.Equal(3, Statics.starRewardedForMatch);
        Assert.Empty(Minions("AllyMinion").Where(m => !m.IsDead()));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "winEventN", 1f));

        SceneManager.LoadScene("eventN");
        EngineLoop.RunUntil(() => BattleWoke("eventN"), 5f);
        // A 2 s match clock runs out within the 8 s wait, which counts as a loss.
        Set(EventBoss, "matchTotalSeconds", 2f);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "loseN", 8f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TheWinScreenSavesItsLootDoublesItForAnAdAndRetriesForStaminaOrARefill()
    {
        float cards = 0;
        // Gold and soul are zeroed and the card total is recorded inside the callback, after the
        // databases are in.
        Battle(_s => { _s.gold = 0; _s.soul = 0; cards = Cards(); });
        WinBattle();
        int gold = Save.gold, soul = Save.soul;
        // UW_STAGE1_EASY rolls 100-199 gold and 10-19 soul, times three stars; each star draws a card.
        Assert.InRange(gold, 300, 597);
        Assert.InRange(soul, 30, 57);
        // Three stars draw three cards.
        Assert.Equal(cards + 3, Cards());

        // The ad reward doubles gold and soul, draws three more cards, updates the label and hides
        // its own button.
        Win.DoubleVideo();
        EngineLoop.RunFrames(3);
        Assert.Equal(2 * gold, Save.gold);
        Assert.Equal(2 * soul, Save.soul);
        Assert.Equal(cards + 6, Cards());
        Assert.Equal("x " + 2 * gold, Get<UnityEngine.UI.Text>(Win, "goldLootValue").text);
        Assert.False(Get<UnityEngine.UI.Button>(Win, "doubleRewardBtn").gameObject.activeSelf);

        // The match cost 3 stamina; so does the retry on easy.
        Win.RetryLevel();
        // 30 − 3 for the match − 3 for the retry = 24.
        Assert.Equal(24, WorldStamina.GetCurrentStamina());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "gameplayN", 1f));

        EngineLoop.RunUntil(() => Boss != null, 5f);
        WinBattle();
        // 24 − 22 leaves 2, less than the 3 an easy retry needs, so the out-of-stamina panel opens
        // instead.
        WorldStamina.UseStamina(22);
        Win.RetryLevel();
        Assert.True(Get<GameObject>(Win, "outOfStaminaPanel").activeSelf);
        Assert.Equal(2, WorldStamina.GetCurrentStamina());
        Win.RefillStamina();
        // The refill costs 5 of the 10 diamonds Battle gave.
        Assert.Equal(5, Save.diamond);
        // The refill fills to 30 and the retry then takes its 3, leaving 27; the lose fact's 25 is
        // 30 − 5 on normal.
        Assert.Equal(27, WorldStamina.GetCurrentStamina());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "gameplayN", 1f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TheLoseScreenTauntsThenRetriesForStaminaOrARefillOrGoesHome()
    {
        Battle(null, Difficulty.normal);
        LoseBattle();
        Assert.Equal("Come back when you are stronger.", Get<UnityEngine.UI.Text>(Lose, "bossSpeechText").text);
        Lose.retryBtn();
        // Normal costs 5 per match: 30 − 5 − 5 = 20.
        Assert.Equal(20, WorldStamina.GetCurrentStamina());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "gameplayN", 1f));

        LoseBattle();
        WorldStamina.UseStamina(17);
        Lose.retryBtn();
        Assert.True(Get<GameObject>(Lose, "outOfStaminaPanel").activeSelf);
        // 20 − 17 leaves 3, short of the 5 a normal retry needs.
        Assert.Equal(3, WorldStamina.GetCurrentStamina());
        Lose.RefillStamina();
        Assert.Equal(5, Save.diamond);
        Assert.Equal(25, WorldStamina.GetCurrentStamina());
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "gameplayN", 1f));

        LoseBattle();
        Lose.returnBtn();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "throneRoomN", 1f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TheNStartsFirstRunIsTheTutorialBattleWhoseLossLocksQuittingAndWhoseWinEndsItForTheNextStart()
    {
        // Keeping the splash leaves the first-run path in charge, and it goes to tutorialN rather
        // than the requested home.
        Start("throneRoomN", true);
        Assert.True(EngineLoop.RunUntil(() => BattleWoke("tutorialN"), 8f));
        TutorialManager tutorial = TutorialManager.instance;
        GameObject[] panels = Get<GameObject[]>(tutorial, "tutorialPanels");
        // Lists the indices of the first eight tutorial panels that are active.
        Func<int[]> shown = () => Enumerable.Range(0, 8).Where(i => panels[i].activeSelf).ToArray();
        Assert.Equal(new[] { 0 }, shown());
        var steps = new System.Collections.Generic.List<int>();
        // Every tutorial step index raised from here on is recorded in order.
        tutorial.TutorialIndexChanged += steps.Add;
        var quit = GameObject.FindGameObjectWithTag("QuitButton").GetComponent<UnityEngine.UI.Button>();
        EngineLoop.RunFor(3.2f);

        Summon();
        // The summon raises steps 1 and 2.
        Assert.Equal(new[] { 1, 2 }, steps);
        Assert.True(EngineLoop.RunUntil(() => Touch.enemies.Count > 0, 15f));
        LoseBattle();
        Assert.Equal(new[] { 1, 2, 3, 5 }, steps);
        // After the loss, steps 3 and 5 follow and the quit button is disabled.
        Assert.False(quit.interactable);
        // One manager and its state carry through the lose screen and the retry.
        Assert.Same(tutorial, TutorialManager.instance);
        Assert.Equal(new[] { 5 }, shown());
        Lose.retryBtn();
        // The retry switches the shown panel from 5 to 6.
        Assert.Equal(new[] { 6 }, shown());

        Assert.True(EngineLoop.RunUntil(() => BattleWoke(), 5f));
        Assert.Same(tutorial, TutorialManager.instance);
        WinBattle();
        // The win adds step 6 and then step 4.
        Assert.Equal(new[] { 1, 2, 3, 5, 6, 4 }, steps);
        Win.transform.Find("continueBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(new[] { 7 }, shown());
        // Continue shows the last panel and clears the first-time flag on SaveDataManager, which
        // is separate from SaveDataManagerN.
        Assert.False(SaveDataManager.singleton.saveData.firstTime);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "throneRoomN", 2f));

        // Reset clears the engine, but the save state written above carries over into the next
        // start.
        EngineLoop.Reset();
        Start("throneRoomN", true);
        // A second start with the splash stays in throneRoomN; the tutorial does not come back.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "throneRoomN", 5f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void DifficultyScalesTheBossAndTheRetryCostsThreeFiveOrSeven()
    {
        Battle(null, Difficulty.hard);
        // Hard takes the stage's hard multiplier (2).
        Assert.Equal(10000, Get<float>(Boss, "health"));
        // Projectile damage doubles along with health.
        Assert.Equal(40, Get<float>(Boss, "projectileDamage"));
        LoseBattle();
        Lose.retryBtn();
        // Hard costs 7 for the match and 7 for the retry.
        Assert.Equal(30 - 7 - 7, WorldStamina.GetCurrentStamina());
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void AWinLateAndHurtEarnsOneStarAndTheClockRunningOutLoses()
    {
        Battle();
        EngineLoop.RunFor(3.2f);
        // Shortened to 60 s after 3.2 s have already run, so little time is left when the boss
        // falls.
        Set(Boss, "matchTotalSeconds", 60f);
        // 600 of 1000 leaves the summoner below half health.
        Summoner.Damaged(600);
        Boss.Damaged(10000);
        // Only the win star remains.
        Assert.Equal(1, Statics.starRewardedForMatch);
        EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "winN", 1f);

        SceneManager.LoadScene("gameplayN");
        EngineLoop.RunUntil(() => Boss != null, 5f);
        Set(Boss, "matchTotalSeconds", 2f);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "loseN", 8f));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void DamageIsAmplifiedForAWhileTheBossDiesBelowZeroAndMinionsDieOfAge()
    {
        Battle();
        EngineLoop.RunFor(3.2f);
        // Doubles damage taken by the boss for 1 s: a 100 hit takes 200, so 5000 → 4800.
        Boss.AmplifyDamageReceived(2, 1);
        Boss.Damaged(100);
        Assert.Equal(4800, Get<float>(Boss, "currentHealth"));
        // The amplification scales a hero killer's hit too, on the boss and on the summoner.
        Boss.Damaged(100, 0, 0);
        Assert.Equal(4600, Get<float>(Boss, "currentHealth"));
        float summonerHealth = Get<float>(Summoner, "currentHealth");
        Summoner.AmplifyDamageReceived(2, 1);
        Summoner.Damaged(100, 0, 0);
        Assert.Equal(summonerHealth - 200, Get<float>(Summoner, "currentHealth"));
        // 1.1 s outlasts the 1 s amplification, so the next hit counts at its plain value.
        EngineLoop.RunFor(1.1f);
        // Hero killers add their share on top of the hit.
        Boss.Damaged(100, 0.5f, 0);
        // 100 + 0.5 × 100 = 150, so 4600 → 4450.
        Assert.Equal(4450, Get<float>(Boss, "currentHealth"));
        Boss.Damaged(4450);
        // 4450 − 4450 leaves exactly 0, and the boss still stands; the summoner, by contrast,
        // falls at exactly 0.
        Assert.False(Boss.IsDead());
        Boss.Damaged(0.5f);
        Assert.True(Boss.IsDead());
        EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "winN", 1f);

        SceneManager.LoadScene("gameplayN");
        // The same wake condition as BattleWoke, without checking the scene name.
        EngineLoop.RunUntil(() => Touch != null && Get<Array>(Touch, "activeSkillsPooled").GetValue(1) != null, 5f);
        EngineLoop.RunFor(3.2f);
        MinionBehaviourN minion = Summon();
        Summoner.UseMana(1000);
        Assert.Equal(0, Summoner.GetCurrentMana());
        // A stun halts the minion until it ends.
        EngineLoop.RunFor(1f);
        var agent = Get<UnityEngine.AI.NavMeshAgent>(minion, "myNavMeshAgent");
        minion.Stunned(1f);
        // The minion's NavMeshAgent stays stopped for the 1 s stun and moves again after it.
        Assert.True(agent.isStopped);
        EngineLoop.RunFor(1.1f);
        Assert.False(agent.isStopped);
        // minion_1 lives 20 seconds.
        EngineLoop.RunFor(16.9f);
        // Since the summon, 1 + 1.1 + 16.9 = 19 s have passed, so the minion is alive; after 2 s
        // more, at 21 s, it has died of age and left the boss's target list.
        Assert.False(minion.IsDead());
        EngineLoop.RunFor(2f);
        Assert.True(minion.IsDead());
        Assert.DoesNotContain(minion.transform, Get<System.Collections.Generic.List<Transform>>(Boss, "enemies"));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void TheArenaOpponentSummonsShootsAndCanBeatANewPlayerPlacedAtTheLaddersBottom()
    {
        // Assigned directly, so the arena fact runs without Start; Dispose still stops it.
        server = GameServer.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        // Seeds one rival, player 90, whose arena record is stored as JSON with rank 3.
        server.PlayersN[90] = new System.Collections.Generic.Dictionary<string, string> { ["player_id"] = "90", ["arena"] = JsonUtility.ToJson(new ArenaServerData
        {
            playerName = "Rival", player_id = "90", summonerName = "summoner_2", rank = 3, summonerLvl = 2, minion1Lvl = 9, minion2Lvl = 9, minion3Lvl = 9,
        }) };
        Scenes.RegisterAll();
        Scenes.FirstScene();
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<Preloader>().gameObject);
        // Await waits until the server has given this player an id.
        Assert.True(Await(() => SQLManagerN.instance.myPlayerID != 0));
        SceneManager.LoadScene("throneRoomN");
        Assert.True(Await(() => SummonerDatabaseN.instance.Initialized && MinionDatabaseN.instance.Initialized));

        // A new player sits at rank 0: the ladder places it below the lowest rank, the rival's 3.
        Assert.Equal(0, Save.arenaRank);
        var arena = GameObject.Find("Canvas").transform.Find("ArenaPanel").GetComponent<ArenaManager>();
        arena.gameObject.SetActive(true);
        Assert.True(Await(() => arena.enemySummoner.Count == 1));
        // The dictionary is read under a lock on itself. The new player's stored rank is 4, one
        // place below the rival's 3.
        lock (server.PlayersN) Assert.Equal(4, JsonUtility.FromJson<ArenaServerData>(server.PlayersN[SQLManagerN.instance.myPlayerID]["arena"]).rank);

        arena.parent.GetComponentInChildren<ArenaPlayerDetail>().Battle();
        Assert.True(Await(() => SceneManager.GetActiveScene().name == "arenaN" && Touch != null && Get<Array>(Touch, "activeSkillsPooled").GetValue(1) != null));
        // The rival's three minions, summoned from its "E" prefabs at its levels.
        Assert.True(EngineLoop.RunUntil(() => Touch.enemies.Count == 3, 10f));
        // The first 9 characters are exactly "Eminion_N"; ordering makes the check independent of
        // spawn order.
        Assert.Equal(new[] { "Eminion_4", "Eminion_5", "Eminion_6" }, Touch.enemies.Select(e => e.name.Substring(0, 9)).OrderBy(n => n));
        MinionBehaviourN enemy = Touch.enemies.Single(e => e.name.StartsWith("Eminion_4")).GetComponent<MinionBehaviourN>();
        // Health rises 10% per level, so level 9 is eight steps above the base: 180 × 1.1⁸ ≈
        // 385.85.
        Assert.Equal(180 * Mathf.Pow(1.1f, 8), Get<float>(enemy, "maxHealth"), 2);

        MinionBehaviourN minion = Summon();
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ProjectileN>().Any(p => p.CompareTag("EnemySummonerProjectile") && Get<Transform>(p, "target") == minion.transform), 4f));
        // The strongest enemy-summoner shot hits for the arena rival's current damage.
        Assert.Equal(ArenaDatabase.instance.arenaEnemySummoner.GetCurrentDamage(), UnityEngine.Object.FindObjectsOfType<ProjectileN>().Where(p => p.CompareTag("EnemySummonerProjectile")).Max(p => Get<float>(p, "damage")));

        // The rival's minions die of age as the player's do.
        Assert.True(EngineLoop.RunUntil(() => enemy.IsDead(), 21f));
        // (A Transform is a collection of its children, so xunit would compare the items as empty lists.)
        Assert.False(Touch.enemies.Contains(enemy.transform));

        // The rival's newest minion walks up to the worn-down summoner, as its nav mesh agent would, and fells it: the match is lost.
        enemy = Touch.enemies.Last(e => !e.name.StartsWith("Eminion_6")).GetComponent<MinionBehaviourN>();
        // Leaves the summoner with 5 health, counting from full.
        Summoner.Damaged(Get<float>(Summoner, "health") - 5);
        enemy.transform.position = Summoner.transform.position + new Vector3(0, 0, 0.5f);
        enemy.transform.LookAt(Summoner.transform);
        // Calling the AttackRange trigger with the summoner's collider starts the attack, since
        // the minion now stands 0.5 units away and faces it.
        enemy.transform.Find("AttackRange").SendMessage("OnTriggerEnter", Summoner.GetComponent<Collider>());
        Assert.True(EngineLoop.RunUntil(() => Summoner.IsDead(), 3f));
        // The summoner's fall sets the arena state to Lose before the game returns home.
        Assert.Equal(ArenaDatabase.ArenaState.Lose, ArenaDatabase.instance.arenaState);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "throneRoomN", 2f));
        // The old panel reference belonged to the home scene that was unloaded, so the panel is
        // looked up again.
        arena = GameObject.Find("Canvas").transform.Find("ArenaPanel").GetComponent<ArenaManager>();
        arena.gameObject.SetActive(true);
        // Entry 1 of winLose is the one shown after a loss.
        Assert.True(Get<GameObject[]>(arena, "winLose")[1].activeSelf);
        Assert.Empty(EngineLoop.errors);
    }
}
