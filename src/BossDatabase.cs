/*
 * Holds per-stage boss settings for five worlds, read from JSON text assets in Resources.
 * InitializeAsyncRoutine runs five loaders together through PromiseAll. Each loader parses its
 * world's JSON into a BossData array, then loads the enemy minion prefabs named in each stage's
 * prefabName list into spawnMinionProperties.minionPrefabs. InitEnd runs in the callback given to
 * PromiseAll, and BossManager waits for Initialized before indexing these arrays by world and
 * stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelviLio.Game.AssetLoader;

/// <summary>
/// One stage's boss entry; field names must match the JSON keys, since JsonUtility fills fields by
/// name.
/// </summary>
[System.Serializable]
public class BossData 
{
    public string stageName;
    public string bossName;
    public float health;
    public float normalMultiplier;
    public float hardMultiplier;
    public SpawnMinionProperties spawnMinionProperties;
    [Header("Shoot Projectile")]
    public float projectileDamage;
    public float shootProjectileInterval;
    public float shootCountTillBurstChance;
    [Header("Burst Aoe")]
    public float burstAoeInterval;
    public float burstAoeDamage;
    public bool subBossAvailable;
    public SubBossData[] subBossData;
    /// <summary>
    /// Names of enemy minion prefabs under Resources/Prefabs/EnemyMinion; the count sets the size
    /// of minionPrefabs.
    /// </summary>
    public string[] prefabName;
    /// <summary>
    /// Six entries unless the JSON supplies this key, which replaces the whole array.
    /// </summary>
    public float[] burstProjectileChances = new float[6];

}
/// <summary>
/// Settings for a sub boss; BossManager applies the first entry to every sub boss slot.
/// </summary>
[System.Serializable]
public class SubBossData
{
    public string subBossName;
    public float health;

    [Header("Shoot Projectile")]
    public float projectileDamage;
    public float shootProjectileInterval;
    public float attackAnimClipDamageTime;
}

public class BossDatabase : SceneCoreObject
{

    public static BossDatabase instance { get; private set; }
    [SerializeField] public BossData[] world1;
    [SerializeField] public BossData[] world2;
    [SerializeField] public BossData[] world3;
    [SerializeField] public BossData[] world4;
    [SerializeField] public BossData[] world5;
    /// <summary>
    /// Only the first instance registers, and it survives scene loads only as a root object; later
    /// copies stay in the scene unregistered.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
    }
    
    protected override IEnumerator InitializeAsyncRoutine()
    {

        List<int> promiseComponents = new List<int>();
        List<IEnumerator> promises = new List<IEnumerator>()
        {
            InitWorld1(), 
            InitWorld2(),
            InitWorld3(),
            InitWorld4(),
            InitWorld5(),
        };

        WelviLio.Util.PromiseAll.Start(this, promises, () =>
        {
            InitEnd();
        });
        // The routine returns at once; completion comes later through InitEnd, not from this
        // coroutine ending.
        yield break;
    }
    private IEnumerator InitWorld1()
    {
        // JsonUtility cannot read a bare top-level array, so the file text is wrapped as the value
        // of an array key and parsed into GenericClassArray.
        GenericClassArray < BossData > world1Class = JsonUtility.
            FromJson<GenericClassArray<BossData>>("{\"array\":" + Resources.Load<TextAsset>("JsonData/Stage_UW Json").text + "}");
        world1 = world1Class.array;
        for (int i = 0; i < world1.Length; i++)
        {
            world1[i].spawnMinionProperties.minionPrefabs = new GameObject[world1[i].prefabName.Length];
            for (int j = 0; j < world1[i].spawnMinionProperties.minionPrefabs.Length; j++)
            {
                // Prefabs load one at a time, each request awaited before the next; a name with no
                // matching prefab leaves that slot null.
                ResourceRequest req = Resources.LoadAsync<GameObject>("Prefabs/EnemyMinion/" + world1[i].prefabName[j]);
                yield return req;
                world1[i].spawnMinionProperties.minionPrefabs[j] = (GameObject)req.asset;
            }
        }
    }
    /// <summary>
    /// Same steps as InitWorld1, for the second world's file.
    /// </summary>
    private IEnumerator InitWorld2()
    {
        GenericClassArray<BossData> world2Class = JsonUtility.
            FromJson<GenericClassArray<BossData>>("{\"array\":" + Resources.Load<TextAsset>("JsonData/Stage_HF Json").text + "}");
        world2 = world2Class.array;
        for (int i = 0; i < world2.Length; i++)
        {
            world2[i].spawnMinionProperties.minionPrefabs = new GameObject[world2[i].prefabName.Length];
            for (int j = 0; j < world2[i].spawnMinionProperties.minionPrefabs.Length; j++)
            {
                ResourceRequest req = Resources.LoadAsync<GameObject>("Prefabs/EnemyMinion/" + world2[i].prefabName[j]);
                yield return req;
                world2[i].spawnMinionProperties.minionPrefabs[j] = (GameObject)req.asset;
            }
        }
    }
    /// <summary>
    /// Same steps as InitWorld1, for the third world's file.
    /// </summary>
    private IEnumerator InitWorld3()
    {
        var world3Class = JsonUtility.
            FromJson<GenericClassArray<BossData>>("{\"array\":" + Resources.Load<TextAsset>("JsonData/Stage_ES Json").text + "}");
        world3 = world3Class.array;
        for (int i = 0; i < world3.Length; i++)
        {
            world3[i].spawnMinionProperties.minionPrefabs = new GameObject[world3[i].prefabName.Length];
            for (int j = 0; j < world3[i].spawnMinionProperties.minionPrefabs.Length; j++)
            {
                var req = Resources.LoadAsync<GameObject>("Prefabs/EnemyMinion/" + world3[i].prefabName[j]);
                yield return req;
                world3[i].spawnMinionProperties.minionPrefabs[j] = (GameObject)req.asset;
            }
        }
    }
    /// <summary>
    /// Same steps as InitWorld1, for the fourth world's file.
    /// </summary>
    private IEnumerator InitWorld4()
    {
        GenericClassArray<BossData> world4Class = JsonUtility.
            FromJson<GenericClassArray<BossData>>("{\"array\":" + Resources.Load<TextAsset>("JsonData/Stage_FK Json").text + "}");
        world4 = world4Class.array;
        for (int i = 0; i < world4.Length; i++)
        {
            world4[i].spawnMinionProperties.minionPrefabs = new GameObject[world4[i].prefabName.Length];
            for (int j = 0; j < world4[i].spawnMinionProperties.minionPrefabs.Length; j++)
            {
                var req = Resources.LoadAsync<GameObject>("Prefabs/EnemyMinion/" + world4[i].prefabName[j]);
                yield return req;
                world4[i].spawnMinionProperties.minionPrefabs[j] = (GameObject)req.asset;
            }
        }
    }
    /// <summary>
    /// Same steps as InitWorld1, for the fifth world's file.
    /// </summary>
    private IEnumerator InitWorld5()
    {
        GenericClassArray<BossData> world5Class = JsonUtility.
            FromJson<GenericClassArray<BossData>>("{\"array\":" + Resources.Load<TextAsset>("JsonData/Stage_HV Json").text + "}");
        world5 = world5Class.array;
        for (int i = 0; i < world5.Length; i++)
        {
            world5[i].spawnMinionProperties.minionPrefabs = new GameObject[world5[i].prefabName.Length];
            for (int j = 0; j < world5[i].spawnMinionProperties.minionPrefabs.Length; j++)
            {
                var req = Resources.LoadAsync<GameObject>("Prefabs/EnemyMinion/" + world5[i].prefabName[j]);
                yield return req;
                world5[i].spawnMinionProperties.minionPrefabs[j] = (GameObject)req.asset;
            }
        }
    }

}
