/*
 * Spawns the boss for the chosen stage once BossDatabase and MinionDatabaseN report Initialized.
 * The world index from the save picks one of the five world arrays, and the stage's indexInWorld
 * picks the entry. Sub bosses are enabled if the entry flags them, and the boss prefab is loaded
 * from an asset bundle by its lower-cased name. InitEnd runs after setup whether or not a boss was
 * spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelviLio.Game.AssetLoader;

/// <summary>
/// Manage Logic related to boss
/// </summary>
public class BossManager : SceneCoreObject
{

    private int world;
    private int stage;
    private BossDatabase bossDatabase;
    public GameObject[] subBossParentGO;


    [SerializeField] private EnemyBossBehaviour enemyBoss;
    [SerializeField] private EnemySubBossBehaviour[] enemySubBoss;

    protected override IEnumerator InitializeAsyncRoutine()
    {
        world  = SaveDataManagerN.instance.saveData.battleWorldChosen;
        stage = Statics.selectedStageDetail.indexInWorld;
        bossDatabase = BossDatabase.instance;
        // A first battle (the tutorial, straight after the splash) loads the catalogues in the same pass.
        yield return new WaitUntil(() => bossDatabase.Initialized && MinionDatabaseN.instance.Initialized);
        yield return StartCoroutine(Setup());
    }

    private IEnumerator Setup()
    {
        BossData selectedBoss = null;
        // Worlds 0 to 4 map to world1 to world5; any other value leaves no boss. A stage index
        // past the end of the array throws.
        switch (world)
        {
            case 0:
                selectedBoss = bossDatabase.world1[stage];
                break;
            case 1:
                selectedBoss = bossDatabase.world2[stage];
                break;
            case 2:
                selectedBoss = bossDatabase.world3[stage];
                break;
            case 3:
                selectedBoss = bossDatabase.world4[stage];
                break;
            case 4:
                selectedBoss = bossDatabase.world5[stage];
                break;

        }
        if (selectedBoss != null)
        {
            if (selectedBoss.subBossAvailable)
            {
                // Only the first sub boss entry is used, for every slot.
                ActivateSubBoss(selectedBoss.subBossData[0]);
            }

            var req = AssetLoader.Instance.LoadAsset("gameplay/prefabs/boss", selectedBoss.bossName.ToLower());
            yield return req.loadRoutine;
            if (req.loadedAsset != null)
            {
                var inst = Instantiate((GameObject)req.loadedAsset);
                inst.SetActive(true);
                enemyBoss.Setup(selectedBoss, inst);
                enemyBoss.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Boss Prefab not found in Resources: " + selectedBoss.bossName.ToLower());
            }

        }
        InitEnd();
    }

    private void ActivateSubBoss(SubBossData subBoss)
    {
        // subBossParentGO is indexed alongside enemySubBoss, so it needs at least as many entries.
        for (int i = 0; i < enemySubBoss.Length; i++)
        {
            subBossParentGO[i].SetActive(true);
            enemySubBoss[i].Setup(subBoss);
        }
    }
    
}
