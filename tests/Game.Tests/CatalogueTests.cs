// Jobs A3 and A8: the data catalogues load from the shipped JSON through a SceneCoreInitializer and answer by id.
using UnityEngine;
using Xunit;

public class CatalogueTests : GameTest
{
    /// <summary>
    /// Held so the first test can check with Assert.Same that the minion catalogue hands back this
    /// exact object as minion_2's prefab.
    /// </summary>
    GameObject minionPrefab;
    /// <summary>
    /// Set only by the listener that BuildScene adds to invokeOnComplete, so it stays false until
    /// the initializer reports that every catalogue is in.
    /// </summary>
    bool complete;

    /// <summary>The catalogue objects a scene holds, with what the scene gives them.</summary>
    SceneCoreInitializer BuildScene()
    {
        // The prefab is registered under its Resources path before any catalogue exists, so that
        // minion_2 can resolve its prefab by path when the minion data is read.
        minionPrefab = new GameObject("minion_2");
        Resources.Register("Prefabs/AllyMinion/minion_2", minionPrefab);
        // Traits and skills are filled in here, while the summoner, minion and boss catalogues get
        // no data from the test; skill_5 is a spawn skill naming minion_4.
        Add<TraitDatabase>().traits = new[]
        {
            new MinionTraitN { id = "trait_1" }, new MinionTraitN { id = "trait_2" }, new MinionTraitN { id = "trait_3" },
        };
        Add<SkillDatabase>().skills = new[]
        {
            new SkillN { id = "skill_1", rarity = Rarity.Common },
            new SkillN { id = "skill_5", rarity = Rarity.Rare, type = SkillTypeN.spawn, spawnMinionId = "minion_4" },
        };
        Add<MinionDatabaseN>();
        Add<SummonerDatabaseN>();
        Add<BossDatabase>();
        // Only the world 1 id arrays are set; the first test expects them to come back as the
        // minion loot of the UW_STAGE1_HARD list.
        var loot = Add<LootListDatabaseN>();
        loot.world1SummonerLootIds = new[] { "summoner_1" };
        loot.world1MinionLootIds = new[] { "minion_1", "minion_2" };
        // The initializer is added last, after every database it waits on already exists in the
        // scene.
        var init = Add<SceneCoreInitializer>();
        init.invokeOnComplete.AddListener(() => complete = true);
        return init;
    }

    [Fact]
    public void CataloguesLoadThroughTheInitializerAndAnswerById()
    {
        BuildScene();
        // Waits at most three seconds of engine time; a false result means the completion listener
        // never fired.
        Assert.True(EngineLoop.RunUntil(() => complete, 3f));

        SummonerN summoner = SummonerDatabaseN.instance.GetSummonerWithId("summoner_1");
        Assert.Equal(1000, summoner.baseHealth);
        Assert.NotNull(summoner.portrait);
        // minionIds[1] is minion_2, which is why the minion looked up below carries the prefab
        // registered in BuildScene.
        Assert.Equal(new[] { "minion_1", "minion_2", "minion_3" }, summoner.minionIds);
        // The summoner holds skill ids, not skills; they resolve through the skill catalogue, here
        // to skill_1.
        Assert.Equal("skill_1", SkillDatabase.instance.GetSkill(summoner.skillIds[0]).id);
        Assert.Equal(Rarity.Rare, SummonerDatabaseN.instance.GetSummonerWithId("summoner_2").rarity);

        MinionN minion = MinionDatabaseN.instance.GetMinionWithId(summoner.minionIds[1]);
        Assert.Equal(Rarity.Rare, minion.rarity);
        Assert.Same(minionPrefab, minion.prefab);
        Assert.All(MinionDatabaseN.instance.minions, m => Assert.NotNull(m.portrait));
        // The upgrade card cost table for this minion has nine entries.
        Assert.Equal(9, minion.upgradeCardCost.Length);

        Assert.Equal("HF_boss", BossDatabase.instance.world2[0].bossName);

        LootListN lootList = LootListDatabaseN.instance.GetLootList("UW_STAGE1_HARD");
        Assert.Equal(new[] { "minion_1", "minion_2" }, lootList.minionLootIds);
        Assert.Equal("summoner_2", lootList.bonusSummonerIds[0].summonerId);
        Assert.Equal(300, lootList.goldMinAmount);

        SkillN skill = SkillDatabase.instance.GetSkill("skill_5");
        Assert.Equal(400, skill.upgradeGoldCost[0]);
        Assert.Equal(9999, skill.projectileCountIncreaseLevel);
        // Nothing in the load may log an error, even when every value above matched.
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void UnknownIdsAnswerNull()
    {
        BuildScene();
        // The wait result is not asserted here; the lookups below expect null whether or not
        // loading finished.
        EngineLoop.RunUntil(() => complete, 3f);

        Assert.Null(SummonerDatabaseN.instance.GetSummonerWithId("summoner_99"));
        Assert.Null(MinionDatabaseN.instance.GetMinionWithId("minion_99"));
        Assert.Null(LootListDatabaseN.instance.GetLootList("UW_STAGE9_EASY"));
        Assert.Null(SkillDatabase.instance.GetSkill("skill_99"));
        // Both an empty id and an id absent from the three traits answer null rather than
        // throwing.
        Assert.Null(TraitDatabase.instance.GetTrait(""));
        Assert.Null(TraitDatabase.instance.GetTrait("trait_99"));
    }

    [Fact]
    public void InitPluginShowsTheLoadingObjectAndPlaysGoOffWhenAllAreDone()
    {
        // Both objects start inactive so that the components and the field can be set up before
        // any of their Awake methods run.
        var loading = new GameObject("SceneCoreLoading");
        loading.SetActive(false);
        Animator animator = loading.AddComponent<Animator>();
        var go = new GameObject("SceneCore");
        go.SetActive(false);
        var init = go.AddComponent<SceneCoreInitializer>();
        var plugin = go.AddComponent<SceneCoreInitPlugin>();
        // Sets the plugin's sceneCoreLoadingObject field by name.
        Set(plugin, "sceneCoreLoadingObject", loading);
        // The plugin is hooked to invokeOnAwake, so it attaches when the initializer wakes on
        // activation of go.
        init.invokeOnAwake.AddListener(plugin.AttachThis);
        // The loot list database is the only catalogue in this scene for the initializer to wait
        // on.
        Add<LootListDatabaseN>();

        go.SetActive(true);
        // The loading object is already shown when SetActive returns, before any frame has run.
        Assert.True(loading.activeSelf);
        Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("GoOff"));
        EngineLoop.RunFrames(3);
        // Three frames are enough for loading to finish and for the Animator to reach the GoOff
        // state.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("GoOff"));
        Assert.Empty(EngineLoop.errors);
    }
}
