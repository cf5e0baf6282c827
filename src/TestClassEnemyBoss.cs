/*
 * A boss enemy built on the generic battle object with SummonerN as its setup type, so it inherits
 * health, damage, damage over time and the timed speed, attack and weaken effects. Its serialized
 * fields configure difficulty multipliers, minion spawning, projectile shooting with weighted
 * burst levels and an area burst. Its private fields keep timers, weights and projectile pools.
 * Start, Update and SetupProperties have empty bodies, so none of this configuration is acted on
 * yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestClassEnemyBoss : BattleObjectBehaviour<SummonerN>
{
    /// <summary>
    /// The private setter means only this class can assign instance.
    /// </summary>
    public static TestClassEnemyBoss instance { get; private set; }

    [SerializeField] private FilingBar healthBar;
    [Header("Difficulty Multiplier")] [SerializeField] private float normalMultiplier;
    [SerializeField] private float hardMultiplier;
    [Header("Spawn")] [SerializeField] private SpawnMinionProperties spawnMinionProperties;
    [SerializeField] private Transform[] spawnPoints;
    [Header("Shoot projectile")] [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private GameObject burstProjectilePrefab;
    [SerializeField] private float projectileDamage;
    [SerializeField] private float shootProjectileInterval;
    [Tooltip("Shoot how many times of projectile before calculate chance for burst.")]
    [SerializeField] private float shootCountTillBurstChance;
    [SerializeField] private Transform[] shootPoint;
    [Header("Burst Aoe")]
    [SerializeField] private GameObject burstAoeGO;
    [SerializeField] private float burstAoeInterval;
    [SerializeField] private float burstAoeDamage;
    [Header("My Components")]
    [SerializeField] private Animator myAnimator;
    [SerializeField] private Renderer myRenderer;
    [Tooltip("Lvl 0(no burst), 1, 2, 3, 4, 5 | Make sure total 100 for now..?")]
    [SerializeField] private float[] burstProjectileChances = new float[6];
    [Header("Miscellanous")]
    [SerializeField] private List<Transform> enemies = new List<Transform>();
    public GameObject winGO;
    public LoadScene tempLoadScene;

    private SummonerBehaviourN summoner;
    private Color materialInitialColor;

    private float shootProjectileTimer;
    /// <summary>
    /// Starts at -1 rather than 0.
    /// </summary>
    private float currentShootCount = -1;
    private float totalBurstChanceWeight;
    private List<MinionBehaviourN> minionsInAoeBurstTrigger = new List<MinionBehaviourN>();
    private float burstAoeTimer;

    private float totalSpawnWeight;
    private float[] spawnIntervals;
    private float[] spawnTimers;
    private float spawnTimer;

    private int currentSummonerProjectileSpawnPoint = 0;

    private List<ProjectileN> projectilePooled = new List<ProjectileN>();
    private List<ProjectileN> burstProjectilePooled = new List<ProjectileN>();

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Required by the abstract base; with an empty body, calling it leaves every stat at its
    /// current value.
    /// </summary>
    public override void SetupProperties(SummonerN summoner)
    {
    }
}
