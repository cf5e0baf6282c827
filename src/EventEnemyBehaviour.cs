/*
 * Runs a timed event boss fight: on load it builds the boss model and stats from the first event
 * boss entry, then each frame counts down the match clock and, while idle, spawns pooled enemy
 * minions, fires projectiles at tracked targets and blasts minions standing in its area trigger.
 * Other objects feed it through the public methods: AddNewEnemy and RemoveDeadEnemy keep the
 * target list, the trigger methods keep the area list, and Damaged, Heal, Slowed and
 * AmplifyDamageReceived change health and timing. A slow divides every action timer's step, and
 * the area attack moves the state away from normal, so spawning and shooting pause until it ends.
 * Death kills all minions, works out the star reward and starts the scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventEnemyBehaviour : MonoBehaviour, IBattleObject
{
    /// <summary>
    /// Only normal lets Update run the spawn, shoot and area timers; aoeExplosion is held for the
    /// length of an area attack and dead is set on death.
    /// </summary>
    private enum BossState
    {
        normal,
        skill,
        aoeExplosion,
        dead
    }

    /// <summary>
    /// Set by the first instance to wake; a later instance keeps running but is not reachable
    /// through it.
    /// </summary>
    public static EventEnemyBehaviour instance { get; private set; }

    /// <summary>
    /// Maximum health; Setup overwrites the Inspector value with the boss data before Start copies
    /// it into currentHealth.
    /// </summary>
    [SerializeField] private float health;
    [SerializeField] private Text healthUiText;
    [SerializeField] private Image healthBarDelayFilling;
    [SerializeField] private Image healthBarFilling;
    private bool isDead;
    private float currentHealth;

    [Header("Game Timer")]
    [SerializeField] private Text gameTimerText;
    /// <summary>
    /// Seconds left in the match, counted down in place each frame; the value left at death decides
    /// the time star (more than 90).
    /// </summary>
    [SerializeField] private float matchTotalSeconds;
    private float gameTimer;

    [Header("Spawn")]
    [SerializeField] private SpawnMinionProperties spawnMinionProperties;
    [SerializeField] private Transform[] spawnPoints;
    private float totalSpawnWeight;
    /// <summary>
    /// Per minion type, the current random wait and the time built up toward it, both sized to
    /// minionIds in Start.
    /// </summary>
    private float[] spawnIntervals;
    private float[] spawnTimers;
    private float spawnTimer;

    [Header("Shoot projectile")]
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private GameObject burstProjectilePrefab;
    [SerializeField] private float projectileDamage;
    [SerializeField] private float shootProjectileInterval;
    /// <summary>
    /// Number of normal shots counted before a burst replaces the next shot; see ShootProjectile
    /// for the count.
    /// </summary>
    [SerializeField] private float shootCountTillBurstChance;
    /// <summary>
    /// Weights for burst levels 0 to 5, summed once in Start into totalBurstChanceWeight; Setup
    /// replaces this array with the boss data's.
    /// </summary>
    [SerializeField] private float[] burstProjectileChances = new float[6];
    [SerializeField] private Transform[] shootPoint;
    private List<ProjectileN> projectilePooled = new List<ProjectileN>();
    private List<ProjectileN> burstProjectilePooled = new List<ProjectileN>();
    /// <summary>
    /// Starts at -1 so the first shot brings it to 0; it goes back to -1 after each burst.
    /// </summary>
    private float currentShootCount = -1;
    private float shootProjectileTimer;
    private float totalBurstChanceWeight;
    /// <summary>
    /// Index 0 or 1 into shootPoint, flipped after each normal shot so shots alternate between the
    /// two points.
    /// </summary>
    private int currentSummonerProjectileSpawnPoint;

    [Header("Burst Aoe")]
    [SerializeField] private GameObject burstAoeGO;
    [SerializeField] private float burstAoeInterval;
    [SerializeField] private float burstAoeDamage;
    /// <summary>
    /// Minions inside the area-attack trigger, kept by the two trigger methods near the end of the
    /// class; the area timer only runs while this is not empty.
    /// </summary>
    private List<MinionBehaviourN> minionsInAoeBurstTrigger = new List<MinionBehaviourN>();
    private float burstAoeTimer;

    [Header("My Components")]
    [SerializeField] private Animator myAnimator;
    [SerializeField] private Renderer myRenderer;
    /// <summary>
    /// Body colour read after Setup finds the model's renderer; the red flash, the blue slow tint
    /// and their ends restore to it.
    /// </summary>
    private Color materialInitialColor;

    [Header("Miscellanous")]
    [SerializeField] private List<Transform> enemies = new List<Transform>();
    /// <summary>
    /// One pool per minion type, in the same order as minionIds; a pool grows when every minion in
    /// it is active.
    /// </summary>
    private List<List<MinionBehaviourN>> minionsPooled = new List<List<MinionBehaviourN>>();
    public GameObject winGO;
    public LoadScene tempLoadScene;
    private SummonerBehaviourN summoner;
    private Coroutine hpBarDelay;
    private BossState myState;
    private bool isSlowed;
    private float slowAmount;
    private Difficulty currentDifficulty;
    /// <summary>
    /// startTime is not assigned in this class, so with its default of zero Update waits until
    /// Time.time reaches 3.1 seconds.
    /// </summary>
    private float startTime;
    private float waitTime = 3.1f;
    private Coroutine dpsCorou;
    private Coroutine endSlowCorou;
    private bool isStunned;
    /// <summary>
    /// Multiplies incoming damage while an amplify effect lasts; set back to 1 when it expires.
    /// </summary>
    private float amplifyDmgMultiplier = 1;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Needs an object tagged Summoner carrying SummonerBehaviourN in the scene; Update and
        // Dead read its death state and health.
        summoner = GameObject.FindGameObjectWithTag("Summoner").GetComponent<SummonerBehaviourN>();
        // The event's boss comes from EventDatabase, its model by bossName as the stage bosses' are.
        EventBossData _bossData = EventDatabase.instance.eventBoss[0];
        // The model is parented to this object keeping its local placement and enabled before
        // Setup, since GetComponentInChildren skips inactive objects by default.
        GameObject _model = Instantiate(Resources.Load<GameObject>("gameplay/prefabs/boss/" + _bossData.bossName.ToLower()), transform, false);
        _model.SetActive(true);
        // Setup must run here, before Start, because Start reads health, spawnMinionProperties and
        // burstProjectileChances that Setup overwrites, and the initial colour can only be read
        // once Setup has found the renderer.
        Setup(_bossData, _model);
        materialInitialColor = myRenderer.material.color;
    }

    void Start()
    {
        // The arrays of spawnMinionProperties (ids, pool amounts, prefabs, levels, min and max
        // times) are read with the same index, so they need matching lengths.
        spawnIntervals = new float[spawnMinionProperties.minionIds.Length];
        spawnTimers = new float[spawnMinionProperties.minionIds.Length];

        currentHealth = health;
        healthUiText.text = ((int)currentHealth).ToString() + "/" + ((int)health).ToString();
        healthBarFilling.fillAmount = 1;

        // This sum is the upper bound of the random roll in BurstAttack.
        for (int i = 0; i < burstProjectileChances.Length; i++)
        {
            totalBurstChanceWeight += burstProjectileChances[i];
        }

        for (int i = 0; i < spawnMinionProperties.minionPoolAmounts.Length; i++)
        {
            List<MinionBehaviourN> tempMinions = new List<MinionBehaviourN>();
            for (int j = 0; j < spawnMinionProperties.minionPoolAmounts[i]; j++)
            {
                GameObject tempGO = Instantiate(spawnMinionProperties.minionPrefabs[i]);

                MinionBehaviourN tempMinion = tempGO.GetComponent<MinionBehaviourN>();
                // Each pooled minion is set up once from its database entry and the level for
                // currentDifficulty; reusing it in SpawnMinion does not repeat this.
                tempMinion.SetupPropertiesEnemyMinion(MinionDatabaseN.instance.GetMinionWithId(spawnMinionProperties.minionIds[i]),
                    spawnMinionProperties.minionLevels[i].difficulty[(int)currentDifficulty]);
                tempMinions.Add(tempMinion);
            }
            minionsPooled.Add(tempMinions);
        }

        // Two normal and ten burst projectiles are made up front; the pool getters add more when
        // all are in flight, tagging each the same way.
        for (int i = 0; i < 2; i++)
        {
            GameObject tempGO = Instantiate(projectilePrefab);
            tempGO.tag = "EnemySummonerProjectile";
            projectilePooled.Add(tempGO.GetComponent<ProjectileN>());
        }

        for (int i = 0; i < 10; i++)
        {
            GameObject tempGO = Instantiate(burstProjectilePrefab);
            tempGO.tag = "EnemySummonerProjectile";
            burstProjectilePooled.Add(tempGO.GetComponent<ProjectileN>());
        }

        // First waits are rolled per type between that difficulty's min and max time;
        // CheckSpawnTimer rolls a new one after each spawn.
        for (int i = 0; i < spawnIntervals.Length; i++)
        {
            spawnIntervals[i] = Random.Range(
                spawnMinionProperties.minionSpawnMinTime[i].difficulty[(int)currentDifficulty],
                spawnMinionProperties.minionSpawnMaxTime[i].difficulty[(int)currentDifficulty]
                );
        }
    }

    void Update()
    {
        // Nothing runs during the opening delay, after the player's summoner dies, or after this
        // boss dies.
        if (Time.time < (startTime + waitTime))
        {
            return;
        }

        if (summoner.IsDead())
        {
            return;
        }

        if (IsDead())
        {
            return;
        }

        // Dead minions leave the area list before the timers run, so the area attack skips them.
        // The match clock runs in every state, while spawning, shooting and the area timer advance
        // only in normal and so pause during an area attack.
        CheckAndRemoveDeadEnemyInRange();
        CheckGameTime();
        switch (myState)
        {
            case BossState.normal:
                CheckSpawnTimer();
                CheckShootProjectileTimer();
                CheckBurstTimer();
                break;
            case BossState.aoeExplosion:
                break;
            case BossState.skill:
                break;
            case BossState.dead:
                break;
        }
    }

    private void CheckGameTime()
    {
        matchTotalSeconds -= Time.deltaTime;
        // GameOver is called on every frame the clock is at or below zero and Update reaches this
        // point.
        if (matchTotalSeconds <= 0)
        {
            summoner.GameOver();
        }

        // Minutes and seconds, truncated: 125.7 seconds shows 02:05.
        gameTimerText.text = string.Format("{0:00}:{1:00}", (int)(matchTotalSeconds / 60), (int)(matchTotalSeconds % 60));
    }

    private void CheckSpawnTimer()
    {
        for (int i = 0; i < spawnTimers.Length; i++)
        {
            // A min time of -1 for the current difficulty turns that minion type off.
            if (spawnMinionProperties.minionSpawnMinTime[i].difficulty[(int)currentDifficulty] == -1)
            {
                continue;
            }

            // While slowed each step is divided by slowAmount: with slowAmount 2 and a 0.02 s
            // frame the timer gains 0.01 s, so actions come half as often. The shoot and area
            // timers use the same step.
            float temp = Time.deltaTime;
            if (isSlowed)
            {
                temp /= slowAmount;
            }

            spawnTimers[i] += temp;
            if (spawnTimers[i] >= spawnIntervals[i])
            {
                SpawnMinion(i);
                spawnTimers[i] = 0;
                spawnIntervals[i] = Random.Range(
                    spawnMinionProperties.minionSpawnMinTime[i].difficulty[(int)currentDifficulty],
                    spawnMinionProperties.minionSpawnMaxTime[i].difficulty[(int)currentDifficulty]
                    );
            }
        }
    }

    private void CheckShootProjectileTimer()
    {
        // This holds between shots because the timer goes back to 0 right after firing.
        if (shootProjectileTimer < shootProjectileInterval)
        {
            float temp = Time.deltaTime;
            if (isSlowed)
            {
                temp /= slowAmount;
            }

            shootProjectileTimer += temp;
            if (shootProjectileTimer >= shootProjectileInterval)
            {
                ShootProjectile();
                shootProjectileTimer = 0;
            }
        }
    }

    private void CheckBurstTimer()
    {
        // Time counts only while at least one minion is in the trigger; when it empties, progress
        // is dropped, so with a 4 s interval a minion that leaves after 3 s and returns starts
        // again from 0.
        if (minionsInAoeBurstTrigger.Count > 0)
        {
            float temp = Time.deltaTime;
            if (isSlowed)
            {
                temp /= slowAmount;
            }

            burstAoeTimer += temp;
            if (burstAoeTimer >= burstAoeInterval)
            {
                StartCoroutine(BurstAoeAttack());
                burstAoeTimer = 0;
            }
        }
        else
        {
            if (burstAoeTimer > 0)
            {
                burstAoeTimer = 0;
            }
        }
    }

    IEnumerator BurstAoeAttack()
    {
        // Leaving normal stops Update from running the spawn, shoot and area timers until the
        // state is set back after the effect.
        myState = BossState.aoeExplosion;
        myAnimator.Play("attack2", 0, 0);
        yield return new WaitForSeconds(0.25f);
        burstAoeGO.SetActive(true);

        for (int i = 0; i < minionsInAoeBurstTrigger.Count; i++)
        {
            // Each minion takes a uniform random amount from 5 below to 5 above burstAoeDamage, so
            // 30 gives 25 to 35. Only minions still listed after the 0.25 s wind-up are hit.
            minionsInAoeBurstTrigger[i].Damaged(Random.Range(burstAoeDamage - 5, burstAoeDamage + 5));
        }

        yield return new WaitForSeconds(1.5f);
        burstAoeGO.SetActive(false);
        myState = BossState.normal;
    }

    private void CheckAndRemoveDeadEnemyInRange()
    {
        for (int i = 0; i < minionsInAoeBurstTrigger.Count; i++)
        {
            if (minionsInAoeBurstTrigger[i].IsDead())
            {
                minionsInAoeBurstTrigger.RemoveAt(i);
            }
        }
    }

    private void ShootProjectile()
    {
        if (enemies.Count == 0)
        {
            return;
        }

        // With shootCountTillBurstChance 3 the count goes 0, 1, 2 on normal shots and reaches 3 on
        // the fourth call, which becomes a burst instead.
        currentShootCount++;
        
        if (currentShootCount >= shootCountTillBurstChance)
        {
            currentShootCount = -1;
            BurstAttack();
            return;
        }

        int i = UnityEngine.Random.Range(0, enemies.Count);

        // The spawn animation is never cut off; attack1 restarts only past 85% of its play so
        // quick shots don't keep resetting it, and any other state switches to it.
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("spawn"))
        {
            if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("attack1"))
            {
                if (myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.85f)
                {
                    myAnimator.Play("attack1", 0, 0);
                }
            }
            else
            {
                myAnimator.Play("attack1", 0, 0);
            }
        }

        // The projectile is placed and aimed at the current shoot point while still inactive, then
        // fired at a random target with normal damage.
        ProjectileN projectile = GetProjectileFromPool();
        projectile.transform.position = shootPoint[currentSummonerProjectileSpawnPoint].position;
        projectile.transform.forward = shootPoint[currentSummonerProjectileSpawnPoint].forward;
        projectile.Setup(enemies[i], projectileDamage, true);
        projectile.gameObject.SetActive(true);

        currentSummonerProjectileSpawnPoint = currentSummonerProjectileSpawnPoint == 0 ? 1 : 0;
    }

    private void BurstAttack()
    {
        int burstLevel = 0;
        float counter = 0;
        // Weighted pick: with weights 50, 30, 20, 0, 0, 0 the total is 100; a roll of 60 passes 50
        // and is reached at 80, giving level 1. If no level is reached, level 0 stays.
        float randomValue = Random.Range(0f, totalBurstChanceWeight);

        for (int i = 0; i < burstProjectileChances.Length; i++)
        {
            counter += burstProjectileChances[i];
            if (counter >= randomValue)
            {
                burstLevel = i;
                break;
            }
        }

        ShootBurstProjectile(burstLevel);
    }

    private void ShootBurstProjectile(int _burstLevel)
    {
        if (enemies.Count == 0)
        {
            return;
        }

        myAnimator.Play("attack1", 0, 0);

        // Level 0 is one normal shot, which also moves the shot count from -1 to 0. Levels 1 to 5
        // fire 2, 4, 6, 8 and 10 burst projectiles from shootPoint[0] upward, each at its own
        // random target with damage scaled by ConstantsN.BURST_PROJECTILE_DMG_MULT, so level 5
        // needs at least ten shoot points.
        switch (_burstLevel)
        {
            case 0:
                ShootProjectile();
                break;
            case 1:
                for (int i = 0; i < 2; i++)
                {
                    var j = UnityEngine.Random.Range(0, enemies.Count);
                    ProjectileN projectile = GetBurstProjectileFromPool();
                    projectile.transform.position = shootPoint[i].position;
                    projectile.transform.forward = shootPoint[i].forward;
                    projectile.Setup(enemies[j], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    projectile.gameObject.SetActive(true);
                }
                break;
            case 2:
                for (int i = 0; i < 4; i++)
                {
                    var j = UnityEngine.Random.Range(0, enemies.Count);
                    ProjectileN projectile = GetBurstProjectileFromPool();
                    projectile.transform.position = shootPoint[i].position;
                    projectile.transform.forward = shootPoint[i].forward;
                    projectile.Setup(enemies[j], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    projectile.gameObject.SetActive(true);
                }
                break;
            case 3:
                for (int i = 0; i < 6; i++)
                {
                    var j = UnityEngine.Random.Range(0, enemies.Count);
                    ProjectileN projectile = GetBurstProjectileFromPool();
                    projectile.transform.position = shootPoint[i].position;
                    projectile.transform.forward = shootPoint[i].forward;
                    projectile.Setup(enemies[j], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    projectile.gameObject.SetActive(true);
                }
                break;
            case 4:
                for (int i = 0; i < 8; i++)
                {
                    var j = UnityEngine.Random.Range(0, enemies.Count);
                    ProjectileN projectile = GetBurstProjectileFromPool();
                    projectile.transform.position = shootPoint[i].position;
                    projectile.transform.forward = shootPoint[i].forward;
                    projectile.Setup(enemies[j], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    projectile.gameObject.SetActive(true);
                }
                break;
            case 5:
                for (int i = 0; i < 10; i++)
                {
                    var j = UnityEngine.Random.Range(0, enemies.Count);
                    ProjectileN projectile = GetBurstProjectileFromPool();
                    projectile.transform.position = shootPoint[i].position;
                    projectile.transform.forward = shootPoint[i].forward;
                    projectile.Setup(enemies[j], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    projectile.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Returns the first projectile whose object is inactive, meaning not in flight; if all are
    /// busy a new one is made, tagged and kept in the pool.
    /// </summary>
    private ProjectileN GetProjectileFromPool()
    {
        for (int i = 0; i < projectilePooled.Count; i++)
        {
            if (!projectilePooled[i].gameObject.activeInHierarchy)
            {
                return projectilePooled[i];
            }
        }

        GameObject tempGO = Instantiate(projectilePrefab);
        tempGO.tag = "EnemySummonerProjectile";
        ProjectileN tempProjectile = tempGO.GetComponent<ProjectileN>();
        projectilePooled.Add(tempProjectile);
        return tempProjectile;
    }

    /// <summary>
    /// Same search as GetProjectileFromPool, over the burst pool and burst prefab.
    /// </summary>
    private ProjectileN GetBurstProjectileFromPool()
    {
        for (int i = 0; i < burstProjectilePooled.Count; i++)
        {
            if (!burstProjectilePooled[i].gameObject.activeInHierarchy)
            {
                return burstProjectilePooled[i];
            }
        }

        GameObject tempGO = Instantiate(burstProjectilePrefab);
        tempGO.tag = "EnemySummonerProjectile";
        ProjectileN tempProjectile = tempGO.GetComponent<ProjectileN>();
        burstProjectilePooled.Add(tempProjectile);
        return tempProjectile;
    }

    private void SpawnMinion(int _minionIndex)
    {
        myAnimator.Play("spawn", 0, 0);

        // Reuses the first inactive minion of this type, else makes one, sets it up and adds it to
        // that type's pool.
        MinionBehaviourN tempMinion = null;
        for (int i = 0; i < minionsPooled[_minionIndex].Count; i++)
        {
            if (!minionsPooled[_minionIndex][i].gameObject.activeInHierarchy)
            {
                tempMinion = minionsPooled[_minionIndex][i];
                break;
            }
        }
        if (tempMinion == null)
        {
            GameObject tempGO = Instantiate(spawnMinionProperties.minionPrefabs[_minionIndex]);
            tempMinion = tempGO.GetComponent<MinionBehaviourN>();
            tempMinion.SetupPropertiesEnemyMinion(MinionDatabaseN.instance.GetMinionWithId(spawnMinionProperties.minionIds[_minionIndex]),
                spawnMinionProperties.minionLevels[_minionIndex].difficulty[(int)currentDifficulty]);
            minionsPooled[_minionIndex].Add(tempMinion);
        }

        // A random point up to 3 units either way on x and z around a random spawn point; height
        // stays at the minion's own y.
        Vector2 spawnOffset = new Vector2(-3, -3) + new Vector2(Random.Range(0f, 6f), Random.Range(0f, 6f));
        int j = Random.Range(0, spawnPoints.Length);
        tempMinion.transform.position = new Vector3(spawnPoints[j].position.x + spawnOffset.x, tempMinion.transform.position.y,
            spawnPoints[j].position.z + spawnOffset.y);
        tempMinion.gameObject.SetActive(true);

        // Minions with no troop are spawned alone. Otherwise, on a roll of 7 or less out of 100,
        // TroopCount extra minions of the same type are placed in a row 3, 6, 9 units toward -x of
        // the leader, and then the leader is spawned as well.
        if (tempMinion.TroopCount() == 0)
        {
            tempMinion.Spawned();
            // Each spawned minion is registered with TouchHandlerN.
            TouchHandlerN.instance.AddNewEnemy(tempMinion.transform);
        }
        else
        {
            float chance = Random.Range(0f, 100f);
            if (chance <= 7)
            {
                for (int i = 0; i < tempMinion.TroopCount(); i++)
                {
                    MinionBehaviourN tempMinion2 = null;
                    for (int j2 = 0; j2 < minionsPooled[_minionIndex].Count; j2++)
                    {
                        if (!minionsPooled[_minionIndex][j2].gameObject.activeInHierarchy)
                        {
                            tempMinion2 = minionsPooled[_minionIndex][j2];
                            break;
                        }
                    }
                    if (tempMinion2 == null)
                    {
                        GameObject tempGO = Instantiate(spawnMinionProperties.minionPrefabs[_minionIndex]);
                        tempMinion2 = tempGO.GetComponent<MinionBehaviourN>();
                        tempMinion2.SetupPropertiesEnemyMinion(MinionDatabaseN.instance.GetMinionWithId(spawnMinionProperties.minionIds[_minionIndex]),
                            spawnMinionProperties.minionLevels[_minionIndex].difficulty[(int)currentDifficulty]);
                        minionsPooled[_minionIndex].Add(tempMinion2);
                    }
                    tempMinion2.transform.position = new Vector3(tempMinion.transform.position.x - (i + 1) * 3, 
                        tempMinion2.transform.position.y, tempMinion.transform.position.z);
                    tempMinion2.gameObject.SetActive(true);
                    tempMinion2.Spawned();
                    TouchHandlerN.instance.AddNewEnemy(tempMinion2.transform);
                }
            }

            tempMinion.Spawned();
            TouchHandlerN.instance.AddNewEnemy(tempMinion.transform);
        }

        // In the tutorial the first enemy minion spawn is reported once; the flag stops later
        // spawns from repeating it.
        if (TutorialManager.instance.tutorial)
        {
            if (!TutorialManager.instance.eMinionSummoned)
            {
                TutorialManager.instance.EnemyMinionSummoned();
                TutorialManager.instance.eMinionSummoned = true;
            }
        }
    }

    public void Damaged(float _damage)
    {
        if (isDead)
        {
            return;
        }

        // If the previous drain is still running, the delayed bar is snapped to the health before
        // this hit so it drains from there instead of lagging further behind.
        if (hpBarDelay != null)
        {
            healthBarDelayFilling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        // amplifyDmgMultiplier scales both the health lost and the number shown.
        currentHealth -= _damage * amplifyDmgMultiplier;

        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

        StopCoroutine(BodyFlashRedCorou());
        StartCoroutine(BodyFlashRedCorou());

        // Once health drops below zero the boss dies, both bars are emptied and no drain is
        // started.
        if (currentHealth < 0)
        {
            currentHealth = 0;
            Dead();

            healthUiText.text = 0.ToString() + "/" + ((int)health).ToString();
            healthBarFilling.fillAmount = 0;
            healthBarDelayFilling.fillAmount = 0;
        }
        else
        {
            healthUiText.text = ((int)currentHealth).ToString() + "/" + ((int)health).ToString();

            healthBarFilling.fillAmount = currentHealth / health;
            // The delayed bar drains toward the new fill at 0.05 per second: with 1000 max, 800
            // current and a 100 hit, it goes from 0.8 to 0.7 in about 2 seconds.
            hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFilling.fillAmount));
        }
    }

    public void Damaged(float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        if (isDead)
        {
            return;
        }

        if (hpBarDelay != null)
        {
            healthBarDelayFilling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        // Base damage plus the hero multiplier's share, all scaled by amplify. For example, 100
        // with amplify 1 and multiplier 0.5 deals 150. _towerKillerDmgMult is not read.
        _damage = (_damage + _damage * _heroKillerDmgMult) * amplifyDmgMultiplier;
        currentHealth -= _damage;

        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)_damage).ToString());

        StopCoroutine(BodyFlashRedCorou());
        StartCoroutine(BodyFlashRedCorou());

        if (currentHealth < 0)
        {
            currentHealth = 0;
            Dead();

            healthUiText.text = 0.ToString() + "/" + ((int)health).ToString();
            healthBarFilling.fillAmount = 0;
            healthBarDelayFilling.fillAmount = 0;
        }
        else
        {
            healthUiText.text = ((int)currentHealth).ToString() + "/" + ((int)health).ToString();

            healthBarFilling.fillAmount = currentHealth / health;
            hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFilling.fillAmount));
        }
    }

    /// <summary>
    /// Same health, text and bar steps as Damaged(float), with amplify applied.
    /// </summary>
    public void Damaged(float _damage, bool _isCrit)
    {
        if (isDead)
        {
            return;
        }

        if (hpBarDelay != null)
        {
            healthBarDelayFilling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        currentHealth -= _damage * amplifyDmgMultiplier;

        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

        StopCoroutine(BodyFlashRedCorou());
        StartCoroutine(BodyFlashRedCorou());

        if (currentHealth < 0)
        {
            currentHealth = 0;
            Dead();

            healthUiText.text = 0.ToString() + "/" + ((int)health).ToString();
            healthBarFilling.fillAmount = 0;
            healthBarDelayFilling.fillAmount = 0;
        }
        else
        {
            healthUiText.text = ((int)currentHealth).ToString() + "/" + ((int)health).ToString();

            healthBarFilling.fillAmount = currentHealth / health;
            hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFilling.fillAmount));
        }
    }

    /// <summary>
    /// Skips the red flash while slowed so the blue slow tint stays; otherwise the body is red for
    /// 0.1 s.
    /// </summary>
    IEnumerator BodyFlashRedCorou()
    {
        if (isSlowed)
        {
            yield break;
        }
        myRenderer.material.color = Color.red;
        yield return new WaitForSeconds(0.1f);
        myRenderer.material.color = materialInitialColor;
    }

    /// <summary>
    /// A new damage-over-time effect replaces any running one rather than stacking.
    /// </summary>
    public void Activate_DPS_Instance(float _dps, float _duration)
    {
        if (dpsCorou != null)
        {
            StopCoroutine(dpsCorou);
        }

        dpsCorou = StartCoroutine(DPS_Corou(_dps, _duration));
    }

    private IEnumerator DPS_Corou(float _dps, float _duration)
    {
        float timer = 0;

        // One hit of _dps per second through Damaged(float), so amplify applies. The count rises
        // by 1 per tick, so a duration of 3 gives three ticks and 3.5 gives four.
        while (timer < _duration)
        {
            yield return new WaitForSeconds(1);

            Damaged(_dps);

            timer++;
        }
    }

    /// <summary>
    /// A new slow replaces the amount and restarts the duration; the body stays blue until EndSlow.
    /// </summary>
    public void Slowed(float _slowAmount, float _slowDuration)
    {
        if (endSlowCorou != null)
        {
            StopCoroutine(endSlowCorou);
        }

        isSlowed = true;
        slowAmount = _slowAmount;
        myRenderer.material.color = Color.blue;

        StopCoroutine(BodyFlashRedCorou());
        endSlowCorou = StartCoroutine(EndSlow(_slowDuration));
    }

    /// <summary>
    /// slowAmount is zeroed only together with isSlowed, so the timers never divide by it while it
    /// is zero.
    /// </summary>
    private IEnumerator EndSlow(float _slowDuration)
    {
        yield return new WaitForSeconds(_slowDuration);
        slowAmount = 0;
        isSlowed = false;
        myRenderer.material.color = materialInitialColor;
    }

    public void Stunned(float _stunDuration)
    {
        isStunned = true;
        Invoke(nameof(EndStun), _stunDuration);
    }

    private void EndStun()
    {
        isStunned = false;
    }

    /// <summary>
    /// Replaces any active multiplier and cancels the pending reset, so only the latest duration
    /// counts.
    /// </summary>
    public void AmplifyDamageReceived(float _multiplier, float _duration)
    {
        amplifyDmgMultiplier = _multiplier;
        CancelInvoke(nameof(EndAmplifyDamage));
        Invoke(nameof(EndAmplifyDamage), _duration);
    }

    private void EndAmplifyDamage()
    {
        amplifyDmgMultiplier = 1;
    }

    private void Dead()
    {
        isDead = true;
        myState = BossState.dead;
        myAnimator.Play("dead");

        if (SaveDataManagerN.instance.saveData.activeQuestSaveDatas.Count > 0)
        {
            SaveDataManagerN.instance.saveData.activeQuestSaveDatas[2].currentCount++;
        }

        // Every MinionBehaviourN in the scene is killed at once.
        MinionBehaviourN[] minionBehaviourNs = FindObjectsOfType<MinionBehaviourN>();
        for (int i = 0; i < minionBehaviourNs.Length; i++)
        {
            minionBehaviourNs[i].InstaDead();
        }

        winGO.SetActive(true);
        Statics.wonMatch = true;
        // Stars: 1 for the win, plus 1 if the summoner has more than 60% health, plus 1 if more
        // than 90 seconds remain, up to 3.
        Statics.starRewardedForMatch = 1;
        if (summoner.GetCurrentHealthPercentage() > 0.6f)
        {
            Statics.starRewardedForMatch++;
        }

        if (matchTotalSeconds > 90)
        {
            Statics.starRewardedForMatch++;
        }

        tempLoadScene.StartLoadSceneSequence();

        if (TutorialManager.instance.tutorial)
        {
            TutorialManager.instance.WinGame();
        }
    }

    /// <summary>
    /// Adding the same transform twice makes it twice as likely to be picked, and Remove drops only
    /// one entry.
    /// </summary>
    public void AddNewEnemy(Transform _newEnemy)
    {
        enemies.Add(_newEnemy);
    }

    public void RemoveDeadEnemy(Transform _deadEnemy)
    {
        enemies.Remove(_deadEnemy);
    }

    public void AddNewEnemyToBurstAoeTrigger(MinionBehaviourN _newEnemy)
    {
        minionsInAoeBurstTrigger.Add(_newEnemy);
    }

    public void RemoveEnemyFromBurstAoeTrigger(MinionBehaviourN _enemy)
    {
        minionsInAoeBurstTrigger.Remove(_enemy);
    }

    /// <summary>
    /// Ignored once dead. The shown number is the full amount even when clamping keeps less: 950 of
    /// 1000 healed by 100 shows +100 but stops at 1000. Both bars are set at once with no drain.
    /// </summary>
    public void Heal(float _amount)
    {
        if (!isDead)
        {
            currentHealth += _amount;
            DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, "+" + ((int)_amount).ToString());

            if (currentHealth > health)
            {
                currentHealth = health;
            }

            healthUiText.text = ((int)currentHealth).ToString() + "/" + ((int)health).ToString();
            healthBarFilling.fillAmount = currentHealth / health;
            healthBarDelayFilling.fillAmount = healthBarFilling.fillAmount;
        }
    }

    /// <summary>
    /// Lowers the delayed bar by 0.05 of its length per second, one step per frame, until it is at
    /// or below the target; it only drains, never refills.
    /// </summary>
    IEnumerator HealthBarDelayFiling(float _targetFillAmount)
    {
        while (healthBarDelayFilling.fillAmount > _targetFillAmount)
        {
            healthBarDelayFilling.fillAmount -= 0.05f * Time.deltaTime;
            yield return null;
        }
    }

    public bool IsDead()
    {
        return isDead;
    }

    /// <summary>
    /// Copies the event boss stats over the Inspector values and takes the model's Animator and the
    /// first SkinnedMeshRenderer on it or its children; Awake calls this before Start.
    /// </summary>
    public void Setup(EventBossData bossData, GameObject boss)
    {
        health = bossData.health;
        spawnMinionProperties = bossData.spawnMinionProperties;

        projectileDamage = bossData.projectileDamage;
        shootProjectileInterval = bossData.shootProjectileInterval;
        shootCountTillBurstChance = bossData.shootCountTillBurstChance;
        burstProjectileChances = bossData.burstProjectileChances;

        burstAoeInterval = bossData.burstAoeInterval;
        burstAoeDamage = bossData.burstAoeDamage;

        myAnimator = boss.GetComponent<Animator>();
        myRenderer = boss.GetComponentInChildren<SkinnedMeshRenderer>();
    }
}
