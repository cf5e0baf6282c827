// The classic battle's scenes: a stage battle (its boss set chosen by difficulty), its win screen and the tutorial
// chain Tutorial_Home, Tutorial_Battle, Tutorial_Win, Tutorial_Home2; and the persistent classic data (summoners,
// their minion and skill prefabs, stamina, daily quests) the home and the battles need alive. A prefab sits in an
// inactive container, so only its Instantiate copies wake; art is left to the blank placeholders. No game logic lives here.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The stage scenes (StageDetails.stageSceneName): U_Lv1-7, H_Lv1-9 and E_Lv1-8, as many as the save's stages.</summary>
    public static readonly string[] StageScenes = new[] { "U", "H", "E" }
        .SelectMany((world, w) => Enumerable.Range(1, new[] { 7, 9, 8 }[w]).Select(stage => world + "_Lv" + stage)).ToArray();

    /// <summary>
    /// Layers 8 and 9 become the masks 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 = 512 below. The land
    /// collider and every boss get these layers, and the touch input and skill buttons get masks
    /// built from the same constants, so changing a value here keeps them matched.
    /// </summary>
    const int LandLayer = 8, BossLayer = 9;

    #region Persistent classic data
    /// <summary>
    /// The classic managers kept across scenes that the home and the battles read, made by the first classic scene
    /// of a start (Tutorial_Home or Home), once the splash has had the server time: the summoners with their
    /// minion and projectile prefabs, four skills for each of the first three (two to cast, two passives; the
    /// save gives their levels), the enhancements, the stamina, the daily quests and the audio mixers.
    /// </summary>
    public static void ClassicManagers()
    {
        // Returns early once SummonerManager.singleton is set, so a later classic scene calling
        // this again adds no second set of managers; everything below assumes it runs once per
        // start.
        if (SummonerManager.singleton != null) return;
        var summoners = Add<SummonerManager>("SummonerManager");
        // The prefab container sits under the summoner manager's object, so its prefabs stay in
        // the same hierarchy as that manager.
        Transform prefabs = Container("Prefabs", summoners.transform);
        // One projectile prefab is built here, and all 26 summoners point at it through
        // projectilePrefab below.
        var projectile = Prefab<PlayerProjectileBehaviour>("HeroProjectile", prefabs);
        Set(projectile, "speed", 20f);
        Set(projectile, "hitEffectPrefabs", Prefab<SelfDisabler>("HeroProjectileHit", prefabs));
        var minions = new MinionBehaviour[3];
        // The three friendly minion prefabs take types 0, 1 and 2 and the names "Minion 1" to
        // "Minion 3". Every summoner's minion slots and the Call skill share them.
        for (int m = 0; m < 3; m++) minions[m] = MinionPrefab(MinionName(m), true, m, prefabs);

        // Summoner s gets id s and world s % 5, so summoner 7 lands in world 2. Only indices 0 to
        // 2 take a name from summonerNames; the rest are "Summoner s".
        summoners.summonerList = new Summoner[26];
        for (int s = 0; s < 26; s++)
        {
            // All 26 summoners share the same base stats; only name, id and world differ.
            var summoner = new Summoner
            {
                name = s < 3 ? summonerNames[s] : "Summoner " + s, description = "Summoner " + s, id = s, world = s % 5, maxLevel = 10,
                baseHP = 200, baseHPRecover = 20, baseMP = 150, baseMPRecover = 30, baseMPRegen = 2,
                baseLevelupCard = 10, baseLevelupGold = 100, projectilePrefab = projectile
            };
            // This needs Summoner's minion array to already hold at least three slots. Stats grow
            // with m: for m = 0 the duration is 0.5, mana 10, HP 50 and attack 5; for m = 2 they
            // are 1.5, 50, 250 and 25.
            for (int m = 0; m < 3; m++)
            {
                summoner.minion[m] = new Minion
                {
                    name = MinionName(m), minionPrefab = minions[m], duration = 0.5f * (m + 1),
                    baseManaCost = 10 + 20 * m, baseHP = 50 + 100 * m, HPIncreaseRate = 15, baseAttack = 5 + 10 * m, baseLifeTime = 20,
                    currentAttackSpeed = 1, currentSpeed = 3.5f, baseUnlockCost = 2, baseUnlockSoul = 10
                };
            }
            summoners.summonerList[s] = summoner;
        }

        // Only the first three summoners get a skill holder; entries 3 to 25 of the 26-long array
        // stay null.
        var skills = Add<AllSummonerSkillHolder>("AllSummonerSkillHolder");
        var holders = new SummonerSkillHolder[26];
        for (int s = 0; s < 3; s++)
        {
            holders[s] = Child<SummonerSkillHolder>("Skills " + s, skills.transform);
            Transform h = holders[s].transform;
            // Summoner 0 gets Meteor and a Blessing on itself, summoner 1 gets Thunder and Call
            // (which spawns minion 0), and summoner 2 gets Meteor and a Curse on the boss, since
            // the debuff flag is s == 2.
            SkillNEW first = s == 1 ? DirectSkill(h) : ProjectileSkill(h);
            SkillNEW second = s == 1 ? SpawnMinionSkill(h, minions[0]) : BuffSkill(h, s == 0 ? BuffTarget.Summoner : BuffTarget.Boss, s == 2);
            // The order is the two cast skills first, then two passives. Each PassiveSkill call
            // makes its own Vigour object.
            Set(holders[s], "summonerSkills", new[] { first, second, PassiveSkill(h), PassiveSkill(h) });
        }
        // The holder array is assigned only after the loop, once its three entries exist.
        Set(skills, "allSummonerSkillHolders", holders);

        var enhancements = Add<EquippedEnhancementHolder>("EquippedEnhancementHolder");
        enhancements.enhancements = new Enhancement[5];
        // Every summoner shares the same five enhancements, each needing 5 pieces and 200 gold to
        // level.
        for (int i = 0; i < 5; i++) enhancements.enhancements[i] = new Enhancement { enchancementName = "Enhancement " + i, basePiecesToLevel = 5, baseGoldToLevel = 200 };
        enhancements.allSummonerEquippedEnhancements = new SummonerEquippedEnhancement[26];
        // Each summoner gets two equipped-enhancement slots, which start as null entries.
        for (int i = 0; i < 26; i++) enhancements.allSummonerEquippedEnhancements[i] = new SummonerEquippedEnhancement { equippedEnhancement = new Enhancement[2] };

        Add<PlayStamina>("PlayStamina");
        HomeQuests(Add<DailyQuestManager>("DailyQuestManager"));
        Add<AudioManager>("AudioManager");
        Add<SceneCoreInitializer>("SceneCoreInitializer");
    }

    /// <summary>
    /// The index is zero-based but the name is one-based: 0 gives "Minion 1". The same string names
    /// the prefab, the Minion data, the preview models and the loot, so they line up by name.
    /// </summary>
    static string MinionName(int minion) { return "Minion " + (minion + 1); }

    /// <summary>A minion prefab: friendly ones are "Troop", the boss's are "Enemy".</summary>
    static MinionBehaviour MinionPrefab(string name, bool friendly, int type, Transform parent)
    {
        // The prefab lives under an inactive container, so the tag, components and fields below
        // are all in place before any copy wakes.
        var minion = Prefab<MinionBehaviour>(name, parent);
        minion.gameObject.tag = friendly ? "Troop" : "Enemy";
        minion.gameObject.AddComponent<SphereCollider>();
        minion.gameObject.AddComponent<AudioSource>();
        minion.isFriendly = friendly;
        Set(minion, "minionType", type);
        // Only enemy minions get these e_ stats and the touch and mana values; friendly prefabs
        // keep the component's defaults for them.
        if (!friendly)
        {
            Set(minion, "e_maxHP", 40);
            Set(minion, "e_damage", 5);
            Set(minion, "e_totalLifeTime", 30f);
            Set(minion, "e_attackSpeed", 1f);
            Set(minion, "e_movementSpeed", 3f);
            Set(minion, "touchEndurance", 2);
            Set(minion, "manaDrop", 10);
        }
        return minion;
    }

    /// <summary>A skill object, built asleep; its kind component is added before it wakes (Wake).</summary>
    static SkillNEW Skill(string name, SkillType type, Transform holder)
    {
        // The object is deactivated before SkillNEW is added, so Unity defers its Awake and
        // OnEnable until Wake activates it, after the kind component and its fields are set.
        var go = new GameObject(name);
        go.SetActive(false);
        // With worldPositionStays false the skill keeps its zero local position under the holder.
        go.transform.SetParent(holder, false);
        var skill = go.AddComponent<SkillNEW>();
        skill.skillName = name;
        skill.skillType = type;
        // Every skill kind gets the same upgrade cost of 100.
        skill.upgradeCost = 100;
        return skill;
    }

    /// <summary>
    /// This activation is the single point where a skill object wakes. Each kind builder calls it
    /// last.
    /// </summary>
    static SkillNEW Wake(SkillNEW skill)
    {
        skill.gameObject.SetActive(true);
        return skill;
    }

    static SkillNEW ProjectileSkill(Transform holder)
    {
        var skill = Skill("Meteor", SkillType.Projectile, holder);
        var projectile = skill.gameObject.AddComponent<SkillProjectileNEW>();
        projectile.myCollider = skill.gameObject.AddComponent<SphereCollider>();
        projectile.manaCost = 20;
        projectile.cooldown = 5;
        projectile.damage = 50;
        projectile.isMoving = true;
        projectile.travelSpeed = 15;
        // The start position (0, 1, -7) is one unit in front of the hero, who stands at z = -8.
        Set(projectile, "startPos", new Vector3(0f, 1f, -7f));
        // Each chained assignment gives the two fields one shared empty array instead of null.
        projectile.projectileParticles = projectile.allDespawnParticles = new ParticleSystem[0];
        projectile.hitBossDespawnParticles = projectile.hitMinionDespawnParticles = new ParticleSystem[0];
        return Wake(skill);
    }

    static SkillNEW BuffSkill(Transform holder, BuffTarget target, bool debuff)
    {
        // The name follows the flag: "Curse" for a debuff, "Blessing" otherwise. The target is
        // chosen by the caller.
        var skill = Skill(debuff ? "Curse" : "Blessing", SkillType.Buff, holder);
        var buff = skill.gameObject.AddComponent<SkillBuff>();
        buff.target = target;
        buff.isDebuff = debuff;
        buff.manaCost = 15;
        buff.cooldown = 5;
        buff.duration = 3;
        buff.skillDamageAmplification = 10;
        buff.bossDamageAmplification = 0.5f;
        return Wake(skill);
    }

    static SkillNEW DirectSkill(Transform holder)
    {
        var skill = Skill("Thunder", SkillType.Direct, holder);
        var direct = skill.gameObject.AddComponent<SkillDirectTarget>();
        direct.manaCost = 25;
        direct.cooldown = 5;
        direct.damage = 60;
        // Thunder stuns for 1 on top of 60 damage, at mana 25.
        direct.isStun = true;
        direct.stunDuration = 1;
        return Wake(skill);
    }

    static SkillNEW SpawnMinionSkill(Transform holder, MinionBehaviour minion)
    {
        var skill = Skill("Call", SkillType.SpawnMinion, holder);
        var spawn = skill.gameObject.AddComponent<SkillSpawnMinion>();
        spawn.manaCost = 30;
        spawn.cooldown = 5;
        // The spawn list holds the friendly Minion 1 prefab's object, the same one the summoners
        // use.
        spawn.minionPrefab = new[] { minion.gameObject };
        return Wake(skill);
    }

    static SkillNEW PassiveSkill(Transform holder)
    {
        var skill = Skill("Vigour", SkillType.Passive, holder);
        // The passive only raises max health by 50; the two passives per summoner are separate
        // objects with equal values.
        skill.gameObject.AddComponent<SkillPassive>().maxHealth = 50;
        return Wake(skill);
    }
    #endregion

    #region Battle
    /// <summary>
    /// A stage battle uses the full boss set and no tutorial guide.
    /// </summary>
    public static void StageBattle() { Battle(false); }

    /// <summary>
    /// The tutorial battle has one boss, one skill button and no skill caster.
    /// </summary>
    public static void TutorialBattle() { Battle(true); }

    /// <summary>The CNY event's battle ("CNY01"): a stage battle whose bosses count the damage dealt, paid in event currency, and that ends in a win when time runs out or the hero falls.</summary>
    public static void CnyBattle() { Battle(false, true); }

    /// <summary>
    /// A battle scene: camera over the summon land, the hero, the HUD, the spawner with its charge
    /// circles, the skill buttons, the sub-summoners and the bosses. A stage holds an easy, a medium and
    /// a hard boss set (the hard one with two side bosses); the tutorial holds one boss and its guide.
    /// </summary>
    static void Battle(bool tutorial, bool isEvent = false)
    {
        // A scene-level prefab container with no parent, so it is an inactive root object.
        Transform prefabs = Container("Prefabs", null);
        Add<GameStarter>("GameStarter");
        Add<EndGameDetails>("EndGameDetails");
        // The pool manager is built inactive so its flag and empty pool list are set before it
        // wakes at the activation below.
        var pools = Inactive<ProjectilePoolManager>("ProjectilePoolManager");
        Set(pools, "dontDestroyOnLoad", true);
        Set(pools, "poolList", new List<ProjectilePool>());
        pools.gameObject.SetActive(true);
        AddCamera();

        // The summon land is a sphere of radius 8 at the origin, on LandLayer and tagged
        // "SummonArea"; touches and ground-targeted skills are masked to this layer.
        var land = Add<SphereCollider>("SummonLand");
        land.radius = 8f;
        land.gameObject.layer = LandLayer;
        land.gameObject.tag = "SummonArea";

        Dialogues();
        Add<bl_HUDText>("HUDText");
        // These pools and the text spawner are also built by TutorialHome2 through TextPool and
        // TextSpawner, with the same "DamageText" pool name.
        AddBattlePools(prefabs);

        var hud = Add<InGameTime>("HUDCanvas");
        // The battle timer is 3 minutes, longer than both win-star time limits (120 s and 90 s).
        hud.TimerMin = 3;
        hud.isEvent = isEvent;
        var ui = Add<UIController>("UICanvas");
        // The scene names "Win" and "Lose" are what the UI controller loads at the end of a
        // battle.
        ui.winLoadLevel = "Win";
        ui.loseLoadLevel = "Lose";
        ui.loadScene = Add<LoadScene>("LoadScene");
        ui.GameTime = hud;
        ui.SpawnLand = land.gameObject;
        // Hide calls SetActive on each object, so every one of these UIController fields must
        // already hold an object when Add returns.
        Hide(ui.Transition, ui.pauseMenu, ui.recoverStaminaPanel, ui.WinPanel, ui.LosePanel);
        // The timer and UI controller are linked in both directions.
        hud.UIControl = ui;
        Add<Image>("BossHPBar");
        Add<Text>("BossHPValue");

        // The player is built inactive and woken only at the end of this block, after its meshes,
        // flags, UI link and mana-star prefab are in place.
        var stat = Inactive<PlayerStat>("Player");
        GameObject player = stat.gameObject;
        player.tag = "Player";
        player.AddComponent<AudioSource>();
        player.AddComponent<SphereCollider>();
        // z = -8 puts the hero at the bottom of the view, opposite the main boss at z = 14.
        player.transform.position = new Vector3(0f, 0f, -8f);
        stat.CharacterMesh = new GameObject[3];
        // Three hero meshes, one per summoner with skills, all start hidden.
        for (int i = 0; i < 3; i++)
        {
            stat.CharacterMesh[i] = Child<Animator>("Hero " + i, player.transform).gameObject;
            stat.CharacterMesh[i].SetActive(false);
        }
        stat.istutorial = tutorial;
        stat.isEvent = isEvent;
        stat.uiCanvas = ui;
        stat.castSkillButton = new Button[0];
        stat.manaStarPrefab = Prefab<ManaStarBehaviour>("ManaStar", prefabs);
        player.SetActive(true);

        // The touch manager's land mask is 1 << 8 = 256, so it hits only the summon land.
        Set(Add<TouchInputManager>("TouchInputManager"), "landMask", (LayerMask)(1 << LandLayer));
        // The spawner is built before the bosses because both branches tie a boss to it: the
        // tutorial sets its mainBoss directly, and the stage passes it to the boss activation.
        var spawner = Spawner(tutorial, prefabs);
        if (!tutorial) Add<SkillCasterNEW>("SkillCaster");

        BossBehaviour boss;
        if (tutorial)
        {
            // The tutorial boss is a main boss at (0, 0, 14) with no side bosses.
            boss = Boss("Boss", true, new Vector3(0f, 0f, 14f), null, null, prefabs);
            // Setting all four skill chances to 0 overrides the 0.05 to 0.1 that Boss gives main
            // bosses, so the tutorial boss gets no skill chance.
            Set(boss, "useSkill1MinChance", 0f);
            Set(boss, "useSkill1MaxChance", 0f);
            Set(boss, "useSkill2MinChance", 0f);
            Set(boss, "useSkill2MaxChance", 0f);
            boss.gameObject.SetActive(true);
            spawner.mainBoss = boss;
        }
        else
        {
            // The five bosses are built inactive under an inactive holder. HardBoss comes last
            // because it takes the two side bosses as its subBoss entries.
            var bosses = Inactive<DifficultyBossActivation>("Bosses");
            bosses.easyBoss = Boss("EasyBoss", true, new Vector3(0f, 0f, 14f), null, null, prefabs);
            bosses.mediumBoss = Boss("MediumBoss", true, new Vector3(0f, 0f, 14f), null, null, prefabs);
            bosses.hardLeftBoss = Boss("HardLeftBoss", false, new Vector3(-5f, 0f, 11f), null, null, prefabs);
            bosses.hardRightBoss = Boss("HardRightBoss", false, new Vector3(5f, 0f, 11f), null, null, prefabs);
            bosses.hardBoss = Boss("HardBoss", true, new Vector3(0f, 0f, 14f), bosses.hardLeftBoss, bosses.hardRightBoss, prefabs);
            Set(bosses, "minionSpawner", spawner);
            // In the event battle each of the five bosses gets the event flag and a damage
            // threshold of 100.
            if (isEvent)
                foreach (BossBehaviour b in new[] { bosses.easyBoss, bosses.mediumBoss, bosses.hardLeftBoss, bosses.hardRightBoss, bosses.hardBoss })
                {
                    Set(b, "isEvent", true);
                    Set(b, "eventDamageThreshold", 100);
                }
            // In this branch nothing in this method assigns spawner.mainBoss, so boss takes
            // whatever the Bosses object's activation has put there by now.
            bosses.gameObject.SetActive(true);
            boss = spawner.mainBoss;
            new GameObject("BossSkillManager", typeof(AudioSource)).AddComponent<BossSkillManager>();
            // The sub-summoners are placed by name, at x = -4 for "Left" and x = 4 otherwise.
            SubSummoner("LeftSubSummoner");
            SubSummoner("RightSubSummoner");
        }

        // Button 0 exists in both modes; the tutorial version carries the tutorial flag.
        var skill1 = SkillButtonFor(0, tutorial);
        if (tutorial)
        {
            var guide = Add<BattleTutorialManager>("BattleTutorialManager");
            Set(guide, "boss", boss);
            Set(guide, "skill1Button", skill1);
            // Hide here takes a component and field names, unlike the GameObject overload used
            // elsewhere.
            Hide(guide, "spawnIndicator", "attackIndicator", "spawnText", "holdText", "manaHpIndicator", "timeIndicator",
                "upperBlocker", "lowerBlocker", "blockerClicker", "skill1Indicator", "skill2Indicator", "bossIndicator", "bossKill");
        }
        else
        {
            var skill2 = SkillButtonFor(1, false);
            // The two buttons refer to each other. Both links are set while they are still
            // inactive.
            Set(skill1, "anotherButton", skill2);
            Set(skill2, "anotherButton", skill1);
            skill2.gameObject.SetActive(true);
        }
        // Button 0 wakes last in both branches, after the guide or the other button has its
        // reference.
        skill1.gameObject.SetActive(true);
    }

    /// <summary>The camera looks straight down on the ground, the hero at the bottom and the boss at the top.</summary>
    static void AddCamera()
    {
        var camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        // The view is centred at z = 3, midway between the hero at z = -8 and the main boss at z =
        // 14, since (-8 + 14) / 2 = 3.
        camera.orthographicSize = 12f;
        camera.transform.position = new Vector3(0f, 30f, 3f);
        // A 90° turn about x points the camera along -y from its height of 30, looking down on the
        // ground.
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
    }

    static UIPool TextPool(Transform prefabs)
    {
        var text = Prefab<TextPoolObject>("DamageText", prefabs);
        text.gameObject.AddComponent<RectTransform>();
        text.gameObject.AddComponent<AudioSource>();
        // The pool name must equal the txtPoolName set in TextSpawner, "DamageText", or the
        // spawner's name points at no pool.
        return new UIPool { name = "DamageText", prefab = text, startingPoolSize = 5 };
    }

    static void TextSpawner()
    {
        var texts = Add<UIElementSpawner>("UIElementSpawner");
        // The reference resolution is portrait, 720 by 1280.
        Set(texts, "referenceResolution", new Vector2(720, 1280));
        Set(texts, "txtPoolName", "DamageText");
    }

    /// <summary>The pools for damage texts, mana objects, minion death effects and minion infos.</summary>
    static void AddBattlePools(Transform prefabs)
    {
        var mana = Prefab<UIPoolObject>("ManaObject", prefabs);
        mana.gameObject.AddComponent<RectTransform>();
        // The mana pool gives no starting size and so keeps UIPool's default; the text pool starts
        // at 5.
        Set(Add<UIPoolManager>("UIPoolManager"), "poolList", new List<UIPool> { TextPool(prefabs), new UIPool { name = "ManaObject", prefab = mana } });
        TextSpawner();

        Set(Add<PoolManager>("PoolManager"), "poolList", new List<Pool> { new Pool { name = "MinionDie", prefab = Prefab<PoolObject>("MinionDie", prefabs) } });
        // "MinionDie" appears both as the pool's name and as the spawner's poolName, and the two
        // must stay the same.
        Set(Add<MinionDieParticleSpawner>("MinionDieParticleSpawner"), "poolName", "MinionDie");

        var infos = Add<MinionPoolManager>("MinionPoolManager");
        // Each info prefab is a RectTransform object given a MinionInfoIndicator, one for friendly
        // and one for enemy minions.
        infos.minioninfo = Prefab<RectTransform>("MinionInfo", prefabs).gameObject.AddComponent<MinionInfoIndicator>();
        infos.minioninfo_e = Prefab<RectTransform>("EnemyMinionInfo", prefabs).gameObject.AddComponent<MinionInfoIndicator>();
    }

    /// <summary>The minion spawner with two charge circles and two preview models, one per finger.</summary>
    static MinionSpawner Spawner(bool tutorial, Transform prefabs)
    {
        // The spawner is created active, so components added to it wake immediately, before the
        // fields below are set.
        var spawner = new GameObject("MinionSpawner", typeof(AudioSource)).AddComponent<MinionSpawner>();
        spawner.isTutorial = tutorial;
        var holders = new RectTransform[2];
        var circles = new RectTransform[2];
        var fx = new RectTransform[2];
        var fullFx = new Animator[2];
        var names = new Text[2];
        var previews = new PreSpawnMinionBehaviour[2];
        var points = new Transform[2];
        var models = new List<PreSpawnMinion>();
        // Both preview slots share one list of three models named "Minion 1 Model" to "Minion 3
        // Model".
        for (int m = 0; m < 3; m++)
            models.Add(new PreSpawnMinion { name = MinionName(m), prefab = Prefab<Transform>(MinionName(m) + " Model", prefabs).gameObject });
        // There is one set of charge parts per finger, i = 0 and 1.
        for (int i = 0; i < 2; i++)
        {
            holders[i] = Child<RectTransform>("ChargeCircle " + i, spawner.transform);
            circles[i] = Child<RectTransform>("Circle", holders[i]);
            fx[i] = Child<Animator>("ChargeFx", holders[i]).gameObject.AddComponent<RectTransform>();
            fullFx[i] = Child<Animator>("FullChargeFx", holders[i]);
            names[i] = Child<Text>("MinionName", Child<RectTransform>("NamePanel " + i, spawner.transform));
            previews[i] = Child<PreSpawnMinionBehaviour>("PreSpawnMinion " + i, spawner.transform);
            Set(previews[i], "prefabsList", models.ToArray());
            points[i] = Child<Transform>("ProjectilePoint " + i, spawner.transform);
            // The projectile points sit at x = i * 2 - 1, giving -1 and +1 on either side of the
            // hero's z = -8, one unit up.
            points[i].position = new Vector3(i * 2f - 1f, 1f, -8f);
        }
        Set(spawner, "circleHolder", holders);
        Set(spawner, "circle", circles);
        Set(spawner, "fxTrans", fx);
        Set(spawner, "fullChargeFx", fullFx);
        Set(spawner, "minionNameText", names);
        Set(spawner, "preSpawnMinion", previews);
        Set(spawner, "projectilePoint", points);
        // A full charge scales the circle to 1.5.
        Set(spawner, "circleMaxchargeScale", 1.5f);
        Set(spawner, "minionIndicator1", Rects("Indicator 0-", 3, spawner.transform));
        Set(spawner, "minionIndicator2", Rects("Indicator 1-", 3, spawner.transform));
        // The indicator rows hold three objects each, named like "Indicator 0-0", and there are
        // five summon circles.
        Set(spawner, "summonCircle", Rects("SummonCircle ", 5, spawner.transform));
        return spawner;
    }

    /// <summary>
    /// Builds count RectTransform children named name + index, returned as their GameObjects.
    /// </summary>
    static GameObject[] Rects(string name, int count, Transform parent)
    {
        var objects = new GameObject[count];
        for (int i = 0; i < count; i++) objects[i] = Child<RectTransform>(name + i, parent).gameObject;
        return objects;
    }

    /// <summary>
    /// An inactive boss (DifficultyBossActivation wakes the chosen set). A main boss summons the
    /// enemy minions and casts its summoner's skills; minions entering its alert range are attacked.
    /// </summary>
    static BossBehaviour Boss(string name, bool main, Vector3 position, BossBehaviour left, BossBehaviour right, Transform prefabs)
    {
        // The boss is built inactive, tagged "Boss" and on BossLayer, which the skill buttons'
        // boss mask (1 << 9) matches.
        var go = new GameObject(name);
        go.SetActive(false);
        go.tag = "Boss";
        go.layer = BossLayer;
        go.transform.position = position;
        go.AddComponent<SphereCollider>().radius = 1.5f;
        var boss = go.AddComponent<BossBehaviour>();
        Set(boss, "isMainBoss", main);
        // Main bosses get 1000 HP and side bosses 300.
        Set(boss, "bossMaxHP", main ? 1000 : 300);
        Set(boss, "attackCd", 2f);
        Set(boss, "damage", 10);
        Set(boss, "spawnCooldown", 4f);
        // subBoss always has two entries; they are non-null only for HardBoss.
        Set(boss, "subBoss", new[] { left, right });
        Set(boss, "dieParticleEffectPrefab", Prefab<SelfDisabler>(name + "Die", prefabs));
        // One spawn point sits at the boss's own position, being a child with a zero local
        // position.
        Set(boss, "spawnLocation", new[] { Child<Transform>("SpawnPoint", go.transform) });
        Set(boss, "destination", new Transform[0]);
        var minions = new List<MinionBehaviour>();
        var special = new List<MinionBehaviour>();
        // Only main bosses get minion prefabs and spawn and skill chances. Prefabs are named after
        // the boss, as in "HardBoss Imp" (type 0) and "HardBoss Brute" (type 1); side bosses keep
        // empty lists.
        if (main)
        {
            minions.Add(MinionPrefab(name + " Imp", false, 0, prefabs));
            special.Add(MinionPrefab(name + " Brute", false, 1, prefabs));
            Set(boss, "multipleMinionMaxSpawnChance", 0.1f);
            Set(boss, "specialMinionMaxSpawnChance", 0.1f);
            Set(boss, "useSkill1MinChance", 0.05f);
            Set(boss, "useSkill1MaxChance", 0.1f);
            Set(boss, "useSkill2MinChance", 0.05f);
            Set(boss, "useSkill2MaxChance", 0.1f);
        }
        Set(boss, "minionPrefab", minions);
        Set(boss, "specialMinionPrefab", special);
        // Each weight list holds one entry, matching the one prefab in each minion list.
        Set(boss, "minionSpawnWeight", new List<int> { 1 });
        Set(boss, "specialMinionSpawnWeight", new List<int> { 1 });
        Set(boss, "minionMultipleCount", new List<int> { 3 });
        // The alert child has radius 4, larger than the boss's own 1.5 collider, is tagged
        // "BossAlert" and points back to its boss.
        var alert = Child<BossHelper>("Alert", go.transform);
        alert.gameObject.tag = "BossAlert";
        alert.gameObject.AddComponent<SphereCollider>().radius = 4f;
        Set(alert, "boss", boss);
        return boss;
    }

    static void SubSummoner(string name)
    {
        // The sub-summoner is created active with its audio source and collider, so its behaviour
        // wakes when added.
        var go = new GameObject(name, typeof(AudioSource), typeof(SphereCollider));
        // The sub-summoners stand at z = -7, one step ahead of the hero, at x = -4 or 4.
        go.transform.position = new Vector3(name.Contains("Left") ? -4f : 4f, 0f, -7f);
        var sub = go.AddComponent<SubSummonerBehaviour>();
        var models = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            models[i] = Child<Animator>("Model " + i, go.transform);
            models[i].gameObject.SetActive(false);
        }
        // Three models start hidden, one per summoner with skills.
        Set(sub, "summonerModels", models);
        Set(sub, "spawnPos", Child<Transform>("SpawnPos", go.transform));
        Set(sub, "attackRate", 1.5f);
        Set(sub, "summonRate", 6f);
        // Three weights, one per minion, summing to 10.
        Set(sub, "minionSpawnWeight", new List<int> { 5, 3, 2 });
    }

    static SkillButton SkillButtonFor(int index, bool tutorial)
    {
        // The button stays inactive; the caller links and activates it.
        var go = new GameObject("SkillButton " + index, typeof(AudioSource));
        go.SetActive(false);
        var button = go.AddComponent<SkillButton>();
        button.buttonIndex = index;
        Set(button, "istutorial", tutorial);
        Set(button, "landMask", (LayerMask)(1 << LandLayer));
        // The land mask is 256 and the boss mask is 512, from the same layer constants as the land
        // and bosses.
        Set(button, "bossMask", (LayerMask)(1 << BossLayer));
        Set(button, "pointTargetIndicator", new GameObject("PointTarget", typeof(MeshRenderer)));
        return button;
    }
    #endregion

    #region Win screens and tutorial home
    /// <summary>
    /// A stage win adds the loot table; a tutorial win does not.
    /// </summary>
    public static void StageWin() { Win(false); }

    public static void TutorialWin() { Win(true); }

    /// <summary>
    /// The win screen: three star and loot slots, and for a stage the loot table it draws from. The
    /// stars take two with half the HP left within 2 minutes, three with 80% within 90 seconds.
    /// </summary>
    static void Win(bool tutorial)
    {
        Dialogues();
        // Only stage wins get a loot table.
        if (!tutorial) AddLootTable();
        // The menu object stays inactive until every field and slot below is filled, then wakes at
        // the end.
        var win = new GameObject("WinMenu");
        win.SetActive(false);
        var menu = win.AddComponent<WinMenuController>();
        menu.isTutorial = tutorial;
        menu.loadScene = Add<LoadScene>("LoadScene");
        menu.HomeScene = "Home";
        menu.goldAmount = 100;
        menu.soulAmount = 50;
        // Two stars need at least half HP within 120 s and three stars need 80% within 90 s, both
        // inside the 3-minute battle timer.
        menu.star2Time = 120f;
        menu.star2HpRate = 0.5f;
        menu.star3Time = 90f;
        menu.star3HpRate = 0.8f;
        menu.lootPic = new Image[3];
        menu.stars = new GameObject[3];
        menu.amountText = new Text[3];
        menu.newLoot = new Animator[3];
        menu.oldLoot = new Animator[3];
        menu.newCardIndicator = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Each loot slot holds its picture, amount and new-card marker, while the stars and
            // the new and old loot animators hang directly under the menu. All start hidden.
            Transform slot = Hidden<RectTransform>("LootSlot " + i, win.transform);
            menu.lootPic[i] = Hidden<Image>("LootPic", slot);
            menu.amountText[i] = Hidden<Text>("Amount", slot);
            menu.stars[i] = Hidden<RectTransform>("Star " + i, win.transform).gameObject;
            menu.newLoot[i] = Hidden<Animator>("NewLoot", win.transform);
            menu.oldLoot[i] = Hidden<Animator>("OldLoot", win.transform);
            menu.newCardIndicator[i] = Hidden<RectTransform>("NewCard", slot).gameObject;
        }
        // This is an empty array rather than null.
        Set(menu, "eventDisableGO", new GameObject[0]);
        Hide(menu.Transition, menu.outOfStaminaPanel);
        Hide(menu, "recoverStaminaPanel");
        win.SetActive(true);
    }

    /// <summary>The lose screen of a classic battle: the boss's taunt (none held: the lines are not in the code, so it says "YOU LOSE!"), retry and home.</summary>
    public static void StageLose()
    {
        // The lose menu is built inactive, its fields are set by name, and it is woken last.
        var lose = Inactive<LoseMenuController>("LoseMenu");
        Set(lose, "loadScene", Add<LoadScene>("LoadScene"));
        Set(lose, "HomeScene", "Home");
        // An empty information array is set here.
        Set(lose, "information", new LoseMenuController.LoseSceneInformationHolder[0]);
        Hide(lose, "Transition", "recoverStaminaPanel", "outOfStaminaPanel");
        lose.gameObject.SetActive(true);
    }

    /// <summary>Per world (three summoners each): a summoner card, a card of each of their minions and an enhancement card; gold and soul.</summary>
    static void AddLootTable()
    {
        // Gold (weight 40) and soul (weight 30) are shared across every world.
        var table = Add<LootTable>("LootTable");
        table.gold = new Loot { name = "Gold", type = Loot.LootType.Gold, amount = 100, dropWeight = 40 };
        table.soul = new Loot { name = "Soul", type = Loot.LootType.Soul, amount = 50, dropWeight = 30 };
        table.worldList = new WorldLoot[5];
        table.worldBonusList = new WorldBonusLoot[5];
        for (int w = 0; w < 5; w++)
        {
            // The nine minion cards per world cover three summoners with three minions each:
            // summonerID = 3w + m / 3 and minionID = m % 3. For w = 1 and m = 5 that gives
            // summoner 4, minion 2, named "Minion 3".
            var minions = new Loot[9];
            for (int m = 0; m < 9; m++)
                minions[m] = new Loot { name = MinionName(m % 3), type = Loot.LootType.MinionCard, amount = 3, dropWeight = 10, summonerID = 3 * w + m / 3, minionID = m % 3 };
            // Each world has one summoner card, for summoner 3w + 1 (so summoner 1 in world 0),
            // plus one card for Enhancement 0.
            table.worldList[w] = new WorldLoot
            {
                summonerCardLoot = new[] { new Loot { name = "Summoner " + (3 * w + 1), type = Loot.LootType.summonerCard, amount = 2, dropWeight = 5, summonerID = 3 * w + 1 } },
                minionCardLoot = minions,
                enhancementCardLoot = new[] { new Loot { name = "Enhancement 0", type = Loot.LootType.EnhancementCard, amount = 2, dropWeight = 5 } }
            };
            // Every world has ten stage bonus entries whose easy, normal and hard lists are all
            // empty.
            var stages = new StageBonusLoot[10];
            for (int s = 0; s < 10; s++)
                stages[s] = new StageBonusLoot { easyLoot = new BonusLootInfo[0], normalLoot = new BonusLootInfo[0], hardLoot = new BonusLootInfo[0] };
            table.worldBonusList[w] = new WorldBonusLoot { stageLootList = stages };
        }
    }

    /// <summary>The first home tutorial: its guide points the way to the first battle.</summary>
    public static void TutorialHome()
    {
        // This guarded call builds the persistent managers the first time only.
        ClassicManagers();
        Dialogues();
        // The guide is inactive while its indicators are hidden by name, and then woken.
        var guide = Inactive<HomeTutorialManager>("HomeTutorialManager");
        Hide(guide, "battleIndicator", "worldIndicator", "stageIndicator", "startIndicator");
        guide.gameObject.SetActive(true);
    }

    /// <summary>
    /// The home tutorial after the first battle: its guide over the home pieces it drives (the starter
    /// summoners' gold rewards, the summoner panel with its minion buttons and skills, the chest, the
    /// currencies), then the way home.
    /// </summary>
    public static void TutorialHome2()
    {
        // This scene builds its own camera, pools and loot table. It does not call
        // ClassicManagers, so it relies on them already existing from an earlier scene.
        Transform prefabs = Container("Prefabs", null);
        AddCamera();
        Dialogues();
        AddLootTable();
        Add<HomeDisplayUI>("HomeDisplayUI");
        var pools = new List<UIPool> { TextPool(prefabs) };
        // Each reward name must match a member of RewardObject's non-public nested RewardType
        // enum; Enum.Parse throws an ArgumentException otherwise. The same string names the pool.
        foreach (string reward in new[] { "Gold", "Soul", "Diamond" })
        {
            var coin = Prefab<RectTransform>(reward, prefabs).gameObject.AddComponent<RewardObject>();
            Set(coin, "type", System.Enum.Parse(typeof(RewardObject).GetNestedType("RewardType", BindingFlags.NonPublic), reward));
            pools.Add(new UIPool { name = reward, prefab = coin });
        }
        Set(Add<UIPoolManager>("UIPoolManager"), "poolList", pools);
        TextSpawner();
        Add<BackButtonManager>("BackButtonManager");
        SkillUi(new GameObject("SkillUiManager"), null);
        // The summoner UI stays inactive while its lists and minion-detail buttons are filled, and
        // wakes after.
        var summonerUi = Inactive<SummonerUIManager>("SummonerUIManager");
        summonerUi.isTutorial = true;
        Lists(summonerUi, "skillIcon", 4, "skillName", 4, "skillLock", 4);
        var minionDetail = Hidden<RectTransform>("MinionDetailPanel", summonerUi.transform).gameObject;
        MinionDetailButtons(Value<List<Button>>(summonerUi, "minionButton"), minionDetail);
        summonerUi.gameObject.SetActive(true);

        var rewardManager = new GameObject("RewardManager", typeof(AudioSource)).AddComponent<RewardManager>();
        // ~0 gives a mask of every layer.
        Set(rewardManager, "rayCastMask", (LayerMask)~0);
        // Both sound slots hold null clips.
        Set(rewardManager, "resourceAddedSound", new AudioClip[2]);
        Set(rewardManager, "lootAmountText", new[] { Child<Text>("LootAmount 0", rewardManager.transform), Child<Text>("LootAmount 1", rewardManager.transform) });
        Set(rewardManager, "lootPic", new[] { Child<Image>("LootPic 0", rewardManager.transform), Child<Image>("LootPic 1", rewardManager.transform) });
        // There are two loot display slots, each with an amount text, a picture and a ShowLoot
        // object.
        Set(rewardManager, "showLootGO", Rects("ShowLoot ", 2, rewardManager.transform));

        // The guide object is inactive until every child and field below is set.
        var go = new GameObject("Home2TutorialManager");
        go.SetActive(false);
        var guide = go.AddComponent<Home2TutorialManager>();
        guide.loadScene = Add<LoadScene>("LoadScene");
        // The chest pays 200 gold, 20 soul and 8 diamond.
        guide.chestGold = 200;
        guide.chestSoul = 20;
        guide.chestDiamond = 8;
        var portraits = new Image[3];
        var buttons = new Button[3];
        var thumbnails = new Image[3];
        var rewards = new RewardObjectBehaviour[3];
        var arrows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            portraits[i] = Child<Image>("Portrait " + i, go.transform);
            buttons[i] = Child<Button>("SummonerButton " + i, go.transform);
            thumbnails[i] = Child<Image>("Thumbnail " + i, go.transform);
            arrows[i] = Hidden<RectTransform>("Arrow " + i, go.transform).gameObject;
            // The rewards sit at x = 4i - 4, which is -4, 0 and 4. RewardObject has already
            // activated them, so they are switched off again here to start hidden.
            rewards[i] = RewardObject("SummonerReward " + i, new Vector3(4f * i - 4f, 0f, 0f), false);
            Set(rewards[i], "summonerId", i);
            Set(rewards[i], "baseGoldAmount", 10);
            rewards[i].gameObject.SetActive(false);
        }
        // The chest stays active, at (0, 0, 6), and is the only entry in the reward manager's
        // chests.
        var chest = RewardObject("Chest", new Vector3(0f, 0f, 6f), true);
        Set(rewardManager, "chests", new[] { chest });
        Set(guide, "summonerPotrait", portraits);
        Set(guide, "summonerButton", buttons);
        Set(guide, "summonerThumnbail", thumbnails);
        Set(guide, "summoner", rewards);
        Set(guide, "summonerArrow", arrows);
        // GetComponent<Collider> finds the SphereCollider that RewardObject created with the
        // object.
        Set(guide, "chest", chest.GetComponent<Collider>());
        Hide(guide, "summonerSelectionPanel", "cardIndicator", "minionIndicator", "upgradeIndicator", "chestIndicator",
            "shopIndicator", "buyIndicator", "transition");

        go.SetActive(true);
    }

    /// <summary>A tappable reward on the home ground: a starter summoner's gold, or the chest.</summary>
    static RewardObjectBehaviour RewardObject(string name, Vector3 position, bool chest)
    {
        // The object is tagged "RewardObject" and held inactive so isChest is set before the
        // behaviour wakes.
        var go = new GameObject(name, typeof(SphereCollider), typeof(MeshRenderer));
        go.tag = "RewardObject";
        go.transform.position = position;
        go.SetActive(false);
        var reward = go.AddComponent<RewardObjectBehaviour>();
        Set(reward, "isChest", chest);
        go.SetActive(true);
        return reward;
    }
    #endregion

    #region Building helpers
    /// <summary>The dialogue box, hidden until a dialogue starts. The lines themselves are not in the code: none are held here.</summary>
    public static DialogueManager Dialogues()
    {
        // An empty dialogue array is set, and the panel starts hidden under the manager.
        var dialogue = Add<DialogueManager>("DialogueManager");
        Set(dialogue, "dialogues", new Dialogue[0]);
        Set(dialogue, "dialoguePanel", Hidden<RectTransform>("DialoguePanel", dialogue.transform).gameObject);
        return dialogue;
    }

    /// <summary>
    /// This overload deactivates each object directly, so none may be null.
    /// </summary>
    static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(false);
    }

    /// <summary>A component on an active child object.</summary>
    static T Child<T>(string name, Transform parent) where T : Component
    {
        // The child keeps its zero local position, since worldPositionStays is false.
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Every GameObject already has a Transform, which cannot be added twice, so a Transform
        // request returns the existing one. Any other type, RectTransform included, goes through
        // AddComponent.
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    /// <summary>A component on a child object the scene starts hidden.</summary>
    static T Hidden<T>(string name, Transform parent) where T : Component
    {
        // The child is created, then deactivated, so the component is added while active and wakes
        // at once.
        T part = Child<T>(name, parent);
        part.gameObject.SetActive(false);
        return part;
    }

    /// <summary>An inactive holder for prefabs: what sits in it never wakes; Instantiate gives live copies.</summary>
    static Transform Container(string name, Transform parent)
    {
        // A null parent leaves the container as an inactive root object.
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.transform;
    }

    static T Prefab<T>(string name, Transform container) where T : Component
    {
        // The prefab itself stays active, so copies made outside the inactive container are live.
        return Child<T>(name, container);
    }

    /// <summary>A component on a root object that wakes only when the caller activates it, after its fields are set.</summary>
    static T Inactive<T>(string name) where T : Component
    {
        // Deactivation comes before AddComponent, so the component's Awake waits until the caller
        // activates the object.
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    #endregion
}
