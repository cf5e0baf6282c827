// The N battle "gameplayN" and its result screens "winN" and "loseN". The battle holds the stage and boss set-up
// (SceneCoreInitializer with StageManager, BossManager and the boss catalogue), and the battle itself, which wakes
// when the set-up is done: the boss and its sub-bosses, the summoner, TouchHandlerN with its HUD, the ally support,
// the pools and the tutorial. The prefabs the battle loads are registered once, on plain objects with the real
// components, kept across scenes as the catalogues that hold them are.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The stage's ground and summon circle: TouchHandlerN tells taps apart by these collider names.</summary>
    const string landName = "Land", spawnAreaName = "SpawnArea";

    static GameObject battlePrefabs;

    /// <summary>
    /// A stage battle, or with _arena the arena fight "arenaN": its own scenery, and the opponent
    /// ArenaDatabase holds in the boss's place, with no stage, boss or sub-bosses to set up; with _event the
    /// event battle "eventN".
    /// </summary>
    public static void GameplayN(bool _arena = false, bool _event = false)
    {
        BattlePrefabs();
        // The scene wakes as a whole once it is built, as a loaded scene does.
        GameObject scene = new GameObject(_arena ? "arenaN" : "gameplayN");
        scene.SetActive(false);
        var camera = Part<Camera>(scene, "Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 30, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.orthographicSize = 20;
        Part<GameplaySceneConstants>(scene, "Constants", c => { c.sufficientColor1 = Color.white; c.insufficientColor1 = Color.red; });
        Part<DamageTextPoolN>(scene, "DamageTextPool", p => Set(p, "damageTextPrefab", battlePrefabs.transform.Find("DamageText").gameObject));
        Part<DialogueManager>(scene, "Dialogue", d => { Set(d, "dialogues", new Dialogue[0]); Hide(d, "dialoguePanel"); });
        // The boss dialogue is the stage's.
        if (!_arena) Part<DialogueController>(scene, "DialogueController", null);
        Part<WinCutscene>(scene, "WinCutscene", w => { w.gameObject.AddComponent<Animator>(); Hide(w, "btnSkip"); });

        GameObject battle = new GameObject("Battle");
        battle.SetActive(false);
        battle.transform.SetParent(scene.transform);
        var init = Part<SceneCoreInitializer>(scene, "SceneCoreInitializer", null);
        init.invokeOnComplete.AddListener(() => battle.SetActive(true));
        if (_arena)
            foreach (string ground in new[] { "environment/world_0/world_0_env_0", "spawncircle/sc_world_0" })
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("gameplay/prefabs/" + ground), scene.transform, false).SetActive(true);
        else Part<StageManager>(scene, "StageManager", s =>
        {
            for (int w = 1; w <= 5; w++) Set(s, "World" + w + "StageId", new[] { 0, 1 });
            foreach (string parent in new[] { "stageParent", "spawnCircleParent" })
            {
                var go = new GameObject(parent);
                go.transform.SetParent(scene.transform);
                Set(s, parent, go.transform);
            }
        });

        Tutorial(battle);
        var summoner = Part<SummonerBehaviourN>(battle, "Summoner", s =>
        {
            s.tag = "Summoner";
            s.transform.position = new Vector3(0, 0, -18);
            s.gameObject.AddComponent<SphereCollider>();
            Set(s, "cameraShake", Part<CameraShake>(s.gameObject, "CameraShake", null));
            s.loadScene = Loader(s.gameObject, "loseN");
            s.loseGO.SetActive(false);
        });
        if (_arena)
            ArenaEnemy(battle);
        else
        {
            var bossModel = new GameObject("BossModel");
            bossModel.transform.SetParent(scene.transform);
            EnemyBossBehaviour boss = Boss(battle, bossModel.transform);
            if (_event) EventBattle(scene, battle, boss);
            var subBosses = new EnemySubBossBehaviour[2];
            var subBossParents = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                subBossParents[i] = new GameObject("SubBossParent" + i);
                subBossParents[i].SetActive(false);
                subBossParents[i].transform.SetParent(battle.transform);
                subBosses[i] = SubBoss(subBossParents[i], i);
            }
            Part<BossManager>(scene, "BossManager", b =>
            {
                Set(b, "enemyBoss", boss);
                Set(b, "enemySubBoss", subBosses);
                b.subBossParentGO = subBossParents;
            });
        }
        var support = Support(battle, summoner);
        Part<ReturnSoulPool>(battle, "ReturnSoulPool", p => { Set(p, "returnSoulPrefab", battlePrefabs.transform.Find("ReturnSoul").gameObject); Serialized(p, "{\"poolAmount\":3}"); });
        Part<TouchHandlerN>(battle, "TouchHandler", t =>
        {
            Lists(t, "projectileShootPoint", 10, "skillButtons", 2, "skillIcons", 2,
                "skillCooldownFilings", 2, "skillManacosts", 2, "supportButtons", 2, "supportIcons", 2, "supportCooldowns", 2, "skillSound", 0);
            t.projectileShootNeededCharges = new[] { 5, 5, 5, 5, 5 };
            t.enemies = new List<Transform>();
            t.landMask = -1;
            t.landName = landName;
            t.spawnAreaName = spawnAreaName;
            t.minionLv1TapReductionRate = t.minionLv2TapReductionRate = t.minionLv3TapReductionRate = 0.2f;
            t.minion1PoolAmount = t.minion2PoolAmount = t.minion3PoolAmount = 3;
            t.summonerProjectilePoolAmount = 2;
            t.burstProjectile = battlePrefabs.transform.Find("SummonerBurstProjectile").gameObject;
            t.allySupportBehaviour = support;
            t.spawnPoint.position = support.spawnPoint.position = new Vector3(0, 0, -10);
            foreach (GameObject count in t.minionChargeCount) { count.AddComponent<Animator>(); count.SetActive(false); }
            foreach (GameObject indicator in t.minionSelectedIndicator) indicator.SetActive(false);
            Set(t, "btnMinionSummon", Array.ConvertAll(new[] { 0, 1, 2 }, i => Part<MinionSummonButton>(t.gameObject, "SummonButton" + i, null)));
            Set(t, "castSkillAnim", Part<Animator>(t.gameObject, "CastSkillBanner", null));
            t.transform.Find("CastSkillBanner").gameObject.SetActive(false);
            Serialized(t, "{\"quickSpawnWindow\":0.5,\"quickSpawnRadius\":2.0}");
        });
        scene.SetActive(true);
    }

    /// <summary>The arena opponent in the boss's place, summoning and shooting at the stage boss's pace; its win goes back to the throne room.</summary>
    static void ArenaEnemy(GameObject _battle)
    {
        Part<ArenaEnemyBehaviour>(_battle, "Boss", a =>
        {
            a.tag = "Boss";
            a.gameObject.AddComponent<SphereCollider>();
            a.transform.position = new Vector3(0, 0, 18);
            Set(a, "loadScene", Loader(a.gameObject, "throneRoomN"));
            Hide(a, "winGO");
            Serialized(a, "{\"spawnMinTime\":4.0,\"spawnMaxTime\":6.0,\"shootProjectileInterval\":3.0}");
        });
    }

    /// <summary>
    /// The N tutorial "tutorialN", a new player's first battle: the stage (world 0's first, on easy) and its loot list
    /// set for the new save's team; its TutorialManager, on, with Tutorial_4_Plugin beside it, kept through the win
    /// and lose screens (the battle's own gives way to it); and the battle's quit button that a loss locks.
    /// </summary>
    public static void TutorialN()
    {
        var tutorial = new GameObject("Tutorial");
        tutorial.SetActive(false);
        Part<TutorialManager>(tutorial, null, t => { t.tutorial = true; Set(t, "tutorialPanels", Children(tutorial, "TutorialStep", 8)); });
        Set(tutorial.AddComponent<Tutorial_4_Plugin>(), "quitButtonTag", "QuitButton");
        var stage = Part<StageDetails>(Children(tutorial, "TutorialStage", 1)[0], null, s => { s.stageName = "Tutorial"; s.easyLootListId = "UW_STAGE1_EASY"; });
        tutorial.SetActive(true);
        Statics.selectedStageDetail = stage;
        Statics.chosenStageDifficulty = Difficulty.easy;
        LootListDatabaseN.instance.SetCurrentStageLootList(LootListDatabaseN.instance.GetLootList(stage.easyLootListId));
        Add<Button>("QuitButton").tag = "QuitButton";
        GameplayN();
    }

    /// <summary>
    /// The event battle: the stage's boss fights for the event (enemy kills counted on ChristmasKill, its win to the
    /// event's win screen), beside the timed event boss that EventDatabase's data sets up.
    /// </summary>
    static void EventBattle(GameObject _scene, GameObject _battle, EnemyBossBehaviour _boss)
    {
        _boss.isEvent = true;
        _boss.tempLoadScene.SetSceneToLoadName("winEventN");
        Part<ChristmasKill>(_scene, "ChristmasKill", k => k.tag = "ChristmasKill");
        GameObject minion = Resources.Load<GameObject>("Prefabs/EnemyMinion/enemy_minion_6");
        Part<EventDatabase>(_scene, "EventDatabase", d => d.eventBoss = new[] { new EventBossData
        {
            eventName = "Christmas", bossName = "HF_boss", health = 3000, projectileDamage = 10, shootProjectileInterval = 2, shootCountTillBurstChance = 3,
            burstAoeInterval = 10, burstAoeDamage = 40, burstProjectileChances = new float[] { 1, 1, 0, 0, 0, 0 }, prefabName = new[] { minion.name },
            spawnMinionProperties = new SpawnMinionProperties { minionIds = new[] { "minion_6" }, minionPrefabs = new[] { minion }, minionPoolAmounts = new[] { 2 },
                minionLevels = new[] { new SpawnMinionProperties.MinionDifficultyPropertyInt { difficulty = new[] { 1, 2, 3 } } },
                minionSpawnMinTime = new[] { new SpawnMinionProperties.MinionDifficultyPropertyFloat { difficulty = new float[] { 1, 1, 1 } } },
                minionSpawnMaxTime = new[] { new SpawnMinionProperties.MinionDifficultyPropertyFloat { difficulty = new float[] { 2, 2, 2 } } } },
        } });
        Part<EventEnemyBehaviour>(_battle, "EventBoss", e =>
        {
            Lists(e, "shootPoint", 10);
            GameObject projectile = battlePrefabs.transform.Find("BossProjectile").gameObject;
            Set(e, "projectilePrefab", projectile);
            Set(e, "burstProjectilePrefab", projectile);
            Serialized(e, "{\"matchTotalSeconds\":120.0}");
            e.tempLoadScene = Loader(e.gameObject, "winEventN");
            Hide(e, "winGO", "burstAoeGO");
            e.transform.position = new Vector3(8, 0, 14);
        });
    }

    /// <summary>The tutorial's step panels; each battle scene holds one, off unless the scene is a tutorial's.</summary>
    static void Tutorial(GameObject _scene)
    {
        Part<TutorialManager>(_scene, "Tutorial", t => Set(t, "tutorialPanels", Children(t.gameObject, "TutorialStep", 8)));
    }

    /// <summary>The boss: its model, stats and minions come from the stage; its win loads the win screen.</summary>
    static EnemyBossBehaviour Boss(GameObject _battle, Transform _model)
    {
        var go = new GameObject("Boss");
        go.SetActive(false);
        go.transform.SetParent(_battle.transform);
        go.tag = "Boss";
        go.AddComponent<SphereCollider>();
        var boss = Part<EnemyBossBehaviour>(go, null, b =>
        {
            Lists(b, "shootPoint", 10);
            GameObject projectile = battlePrefabs.transform.Find("BossProjectile").gameObject;
            Set(b, "projectilePrefab", projectile);
            Set(b, "burstProjectilePrefab", projectile);
            Set(b, "modelParent", _model);
            Serialized(b, "{\"matchTotalSeconds\":180.0}");
            b.tempLoadScene = Loader(go, "winN");
            b.winGO.SetActive(false);
        });
        var aoe = Part<EnemyBossAoeBurstTrigger>(go, "BurstAoe", a => Set(a, "owner", boss));
        aoe.gameObject.AddComponent<SphereCollider>();
        Set(boss, "burstAoeGO", aoe.gameObject);
        go.transform.position = new Vector3(0, 0, 18);
        return boss;
    }

    static EnemySubBossBehaviour SubBoss(GameObject _parent, int _index)
    {
        var sub = Part<EnemySubBossBehaviour>(_parent, "SubBoss" + _index, s =>
        {
            s.tag = "SubBoss";
            s.gameObject.AddComponent<SphereCollider>();
            Set(s, "projectilePrefab", battlePrefabs.transform.Find("BossProjectile").gameObject);
            Set(s, "inactiveOnExplodeGO", new GameObject[0]);
        });
        Part<EnemySubBossAttackRangeTrigger>(sub.gameObject, "AttackRange", r => Set(r, "owner", sub));
        sub.transform.position = new Vector3(_index == 0 ? -6 : 6, 0, 10);
        return sub;
    }

    /// <summary>The ally support cast screen: three charge bars, and the supporters' models by summoner id.</summary>
    static AllySupportBehaviourN Support(GameObject _battle, SummonerBehaviourN _summoner)
    {
        return Part<AllySupportBehaviourN>(_battle, "AllySupport", a =>
        {
            Set(a, "summoner", _summoner);
            a.supportCharge = new SupportCharge[3];
            for (int i = 0; i < 3; i++)
            {
                var bar = new GameObject("SupportCharge" + i);
                bar.transform.SetParent(a.transform);
                a.supportCharge[i] = new SupportCharge
                {
                    chargeNeededTap = 10, supportUpgradeLevelFillBar = bar.AddComponent<Image>(), skillEffect1 = Children(bar, "Effect", 3),
                    skillEffect2 = Children(bar, "Flash", 3), multiplier = Children<Text>(bar, "Multiplier", 3), skillAnimator = Children<Animator>(bar, "Rune", 3),
                };
                foreach (GameObject flash in a.supportCharge[i].skillEffect2) { flash.AddComponent<Image>(); flash.AddComponent<AudioSource>(); }
            }
            a.chargeFinished = new bool[3];
            a.multiplierValue = new int[3];
            a.summonerGO = Array.ConvertAll(new[] { "summoner_1", "summoner_2" }, id =>
            {
                var model = Part<SummonerIdMark>(a.gameObject, id + "Model", null);
                model.summonerId = id;
                model.gameObject.AddComponent<Animator>();
                model.gameObject.SetActive(false);
                return model;
            });
            a.transform.Find("supportCastAnimationGO").gameObject.AddComponent<Animator>();
            Hide(a, "supportCastAnimationGO");
            a.summonerSound = new AudioClip[0];
        });
    }

    /// <summary>The win screen, or with _event the event battle's "winEventN", which adds the event's points.</summary>
    public static void WinN(bool _event = false)
    {
        GameObject scene = new GameObject(_event ? "winEventN" : "winN");
        Tutorial(scene);
        var win = Part<WinSceneManager>(scene, "WinScene", w =>
        {
            w.isEvent = _event;
            Set(w, "loadScene", Loader(w.gameObject, "gameplayN"));
            Hide(w, "victoryText", "outOfStaminaPanel");
            foreach (string list in new[] { "stars", "lootIconParents", "lootIsNewEffect", "lootNotNewEffect" })
                foreach (GameObject go in (GameObject[])typeof(WinSceneManager).GetField(list, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(w))
                    go.SetActive(false);
            Serialized(w, "{\"starDisplayDelay\":0.2,\"iconDisplayDelay\":0.2}");
            foreach (string button in new[] { "doubleRewardBtn", "retryBtn", "continueBtn" }) w.transform.Find(button).GetComponent<Button>().interactable = false;
        });
        LoadScene home = Loader(win.gameObject, "throneRoomN");
        Button continueBtn = win.transform.Find("continueBtn").GetComponent<Button>();
        continueBtn.onClick.AddListener(win.Okay);
        continueBtn.onClick.AddListener(home.StartLoadSceneSequence);
    }

    public static void LoseN()
    {
        GameObject scene = new GameObject("loseN");
        Tutorial(scene);
        Part<LoseMenuController>(scene, "LoseMenu", l =>
        {
            Set(l, "loadScene", Loader(l.gameObject, null));
            Set(l, "HomeScene", "throneRoomN");
            Set(l, "information", new[] { new LoseMenuController.LoseSceneInformationHolder { loseInformation = new[] {
                new LoseMenuController.LoseSceneInformation { bossSpeech = new[] { "Come back when you are stronger." } } } } });
            Hide(l, "Transition", "recoverStaminaPanel", "outOfStaminaPanel");
        });
    }

    /// <summary>A LoadScene with the scene it loads preset, as the scene holds it.</summary>
    static LoadScene Loader(GameObject _owner, string _sceneName)
    {
        var loader = Part<LoadScene>(_owner, "LoadScene", null);
        loader.SetSceneToLoadName(_sceneName);
        Hide(loader, "loadingScreen");
        return loader;
    }

    /// <summary>
    /// Registers the battle's prefabs once: the ally minions the minion catalogue loads, the boss's minions and the
    /// arena rival's (each ally minion's prefab name with an "E" before it, as ArenaManager loads them), the
    /// summoners' projectiles and models, the bosses' models, the stage scenery with its land and summon circle,
    /// and the skills' objects that the skill catalogue holds (under Prefabs/Skill/).
    /// </summary>
    public static void BattlePrefabs()
    {
        if (battlePrefabs != null) return;
        battlePrefabs = new GameObject("BattlePrefabs");
        UnityEngine.Object.DontDestroyOnLoad(battlePrefabs);

        ProjectileN projectile = Prefab<ProjectileN>("SummonerProjectile", p => Serialized(p, "{\"moveSpeed\":40.0}"));
        Prefab<ProjectileN>("SummonerBurstProjectile", p => Serialized(p, "{\"moveSpeed\":40.0}"));
        Prefab<ProjectileN>("BossProjectile", p => Serialized(p, "{\"moveSpeed\":20.0}"));
        Resources.Register("Prefabs/projectile_1", projectile.gameObject);
        Resources.Register("Prefabs/projectile_2", projectile.gameObject);
        Prefab<DamageTextN>("DamageText", d => Serialized(d, "{\"floatingSpeed\":50.0,\"lifeTime\":0.5}"));
        Prefab<ReturnSoul>("ReturnSoul", r => { Set(r, "particles", new ParticleSystem[0]); Serialized(r, "{\"movespeed\":30.0}"); });

        for (int i = 1; i <= 6; i++)
        {
            Resources.Register("Prefabs/AllyMinion/minion_" + i, Minion("minion_" + i, "AllyMinion", i % 3 == 0, projectile.gameObject));
            Resources.Register("Prefabs/EnemyMinion/enemy_minion_" + i, Minion("enemy_minion_" + i, "EnemyMinion", i % 3 == 0, projectile.gameObject));
            Resources.Register("Prefabs/EnemyMinion/Eminion_" + i, Minion("Eminion_" + i, "EnemyMinion", i % 3 == 0, projectile.gameObject));
        }
        foreach (string summonerId in new[] { "summoner_1", "summoner_2" })
            Resources.Register("gameplay/prefabs/summoner/" + summonerId, Model(summonerId));
        foreach (string bossName in new[] { "uw_boss", "hf_boss", "es_boss", "fk_boss", "hv_boss" })
            Resources.Register("gameplay/prefabs/boss/" + bossName, Model(bossName));
        for (int w = 0; w < 5; w++)
        {
            for (int s = 0; s < 2; s++)
                Resources.Register("gameplay/prefabs/environment/world_" + w + "/world_" + w + "_env_" + s, Ground("world_" + w + "_env_" + s, landName, new Vector3(0, -50, 0), 40));
            GameObject circle = Ground("sc_world_" + w, spawnAreaName, new Vector3(0, 0, -10), 8);
            Resources.Register("gameplay/prefabs/spawncircle/" + circle.name, circle);
        }

        Resources.Register("Prefabs/Skill/projectile", Prefab<SkillProjectileBehaviour>("SkillProjectile", p => p.moveSpeed = 30).gameObject);
        Resources.Register("Prefabs/Skill/aoe", Prefab<SkillAoeBehaviour>("SkillAoe", a => { a.tag = "AllySkill"; a.gameObject.AddComponent<SphereCollider>(); }).gameObject);
        Resources.Register("Prefabs/Skill/buff", Prefab<SkillBuffBehaviour>("SkillBuff", b => b.gameObject.AddComponent<SphereCollider>()).gameObject);
        Resources.Register("Prefabs/Skill/spawn", Minion("SkillMinion", "AllyMinion", false, projectile.gameObject));
    }

    /// <summary>An inactive prefab object under the kept holder: its copies wake only when they are spawned.</summary>
    static GameObject BattlePrefab(string _name)
    {
        var go = new GameObject(_name);
        go.SetActive(false);
        go.transform.SetParent(battlePrefabs.transform);
        return go;
    }

    static T Prefab<T>(string _name, Action<T> _setup) where T : Component
    {
        return Part<T>(BattlePrefab(_name), null, _setup);
    }

    /// <summary>A stage prefab with one ground collider, named for what a tap on it means.</summary>
    static GameObject Ground(string _name, string _colliderName, Vector3 _position, float _radius)
    {
        GameObject ground = BattlePrefab(_name);
        var collider = new GameObject(_colliderName).AddComponent<SphereCollider>();
        collider.radius = _radius;
        collider.transform.SetParent(ground.transform);
        collider.transform.position = _position;
        return ground;
    }

    /// <summary>A minion: the body trigger projectiles hit, the attack range trigger, the health bar and the behaviour.</summary>
    static GameObject Minion(string _name, string _tag, bool _ranged, GameObject _projectile)
    {
        MinionBehaviourN minion = Prefab<MinionBehaviourN>(_name, m =>
        {
            m.tag = _tag;
            foreach (string list in new[] { "disableOnDeadGO", "disableOnSmokePuff", "activateOnSmokePuff" }) Set(m, list, new GameObject[0]);
            if (_ranged) { Set(m, "projectilePrefab", _projectile); Set(m, "projectilePoolAmount", 2); }
        });
        var body = new GameObject("Body");
        body.tag = _tag;
        body.transform.SetParent(minion.transform);
        body.AddComponent<CapsuleCollider>();
        body.AddComponent<MinionBodyTriggerN>();
        Set(minion, "myHealthBar", Part<MinionHealthBarN>(minion.gameObject, "HealthBar", null));
        Set(minion, "myAttackRangeTrigger", Part<MinionAttackRangeTrigger>(minion.gameObject, "AttackRange", r => { r.tag = _tag; Set(r, "owner", minion); }));
        return minion.gameObject;
    }

    /// <summary>A summoner's or boss's model: its animator and the skinned mesh the battle tints.</summary>
    static GameObject Model(string _name)
    {
        GameObject model = BattlePrefab(_name);
        model.AddComponent<Animator>();
        new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>().transform.SetParent(model.transform);
        return model;
    }
}
