/*
 * Runs the arena rival's side of a battle. Start reads the rival summoner's health, damage and
 * minion list from ArenaDatabase, then sizes one spawn timer, interval and pool for each minion.
 * Update waits 3.1 seconds, then, while both summoners live, advances those timers and the
 * shooting timer by slowed time. Minions and projectiles are pooled and reused once inactive. The
 * player's minions enter the target list through AddNewEnemy and leave it through RemoveDeadEnemy.
 * Damage, heals, slows, damage over time and amplification arrive through the IBattleObject
 * methods, and reaching zero health ends the match in Dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arena opponent (tagged "Boss"): the summoner ArenaDatabase picked. As the stage boss does, after the start's
/// wait it summons each of its three minions on a timer (at the rival's levels) and shoots its projectile at the
/// player's minions, its enemies. Its death wins the arena match and returns to the throne room, as the player's
/// death loses it.
/// </summary>
public class ArenaEnemyBehaviour : MonoBehaviour, IBattleObject
{
    /// <summary>
    /// The first instance to wake keeps this; a later one leaves it pointing at the first, and it
    /// is never set back to null here.
    /// </summary>
    public static ArenaEnemyBehaviour instance { get; private set; }

    /// <summary>
    /// The player's minions that the rival's projectile can target.
    /// </summary>
    [SerializeField] private List<Transform> enemies = new List<Transform>();
    [SerializeField] private GameObject winGO;
    [SerializeField] private LoadScene loadScene;

    [Header("Spawn")]
    [Tooltip("Seconds between two summons of one minion: a new pick between min and max after each.")]
    [SerializeField] private float spawnMinTime;
    [SerializeField] private float spawnMaxTime;
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private float shootProjectileInterval;

    private MinionN[] minions;
    private float[] spawnIntervals;
    private float[] spawnTimers;
    private List<MinionBehaviourN>[] minionsPooled;
    private List<ProjectileN> projectilePooled = new List<ProjectileN>();
    private float shootProjectileTimer;
    private float projectileDamage;
    /// <summary>
    /// Divides each frame's time, so 1 means full speed.
    /// </summary>
    private float slowAmount = 1;
    private SummonerBehaviourN summoner;
    private float startTime;
    /// <summary>
    /// Seconds after Start before spawning and shooting begin.
    /// </summary>
    private float waitTime = 3.1f;

    private float health;
    private float currentHealth;
    private bool isDead;
    /// <summary>
    /// Scales every hit taken, and 1 means unchanged.
    /// </summary>
    private float amplifyDmgMultiplier = 1;
    private Coroutine dpsCorou;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Requires an object tagged Summoner that carries SummonerBehaviourN when this wakes;
        // otherwise Awake throws.
        summoner = GameObject.FindGameObjectWithTag("Summoner").GetComponent<SummonerBehaviourN>();
    }

    private void Start()
    {
        // Read in Start rather than Awake, after every object's Awake has run.
        health = ArenaDatabase.instance.arenaEnemySummoner.GetCurrentHealth();
        currentHealth = health;
        projectileDamage = ArenaDatabase.instance.arenaEnemySummoner.GetCurrentDamage();

        minions = ArenaDatabase.instance.arenaEnemyMinion;
        spawnIntervals = new float[minions.Length];
        spawnTimers = new float[minions.Length];
        minionsPooled = new List<MinionBehaviourN>[minions.Length];
        for (int i = 0; i < minions.Length; i++)
        {
            // Each minion's first interval is drawn here, so the minions start out of step. With a
            // min of 4 and a max of 6, the first summon comes between 4 and 6 seconds after the
            // wait.
            spawnIntervals[i] = Random.Range(spawnMinTime, spawnMaxTime);
            minionsPooled[i] = new List<MinionBehaviourN>();
        }

        startTime = Time.time;
    }

    private void Update()
    {
        // No timer advances during the opening wait, after the rival's death or while the player's
        // summoner is dead.
        if (Time.time < startTime + waitTime || isDead || summoner.IsDead())
        {
            return;
        }

        // A slow of 2 makes every timer run at half speed, as it does the stage boss's.
        float _time = Time.deltaTime / slowAmount;
        for (int i = 0; i < minions.Length; i++)
        {
            // With a slow of 2 and a 0.02 s frame, each timer gains 0.01.
            spawnTimers[i] += _time;
            if (spawnTimers[i] >= spawnIntervals[i])
            {
                SpawnMinion(i);

                // The timer is reset to 0 rather than reduced by the interval, so time past the
                // interval is dropped.
                spawnTimers[i] = 0;
                spawnIntervals[i] = Random.Range(spawnMinTime, spawnMaxTime);
            }
        }

        shootProjectileTimer += _time;
        if (shootProjectileTimer >= shootProjectileInterval)
        {
            ShootProjectile();

            shootProjectileTimer = 0;
        }
    }

    /// <summary>
    /// Takes an inactive minion of the type from its pool, or makes one from the rival's prefab at the rival's level,
    /// and sends it at the player from a random spawn point.
    /// </summary>
    private void SpawnMinion(int _minionIndex)
    {
        // Find returns the first inactive minion of this type, or null if all are active.
        MinionBehaviourN _minion = minionsPooled[_minionIndex].Find(m => !m.gameObject.activeInHierarchy);
        if (_minion == null)
        {
            _minion = Instantiate(minions[_minionIndex].prefab).GetComponent<MinionBehaviourN>();
            // Set-up happens only on creation, so a reused minion keeps its earlier set-up.
            _minion.SetupPropertiesEnemyMinion(minions[_minionIndex], minions[_minionIndex].level);
            minionsPooled[_minionIndex].Add(_minion);
        }

        Transform _spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        // The spawn point gives x and z, while the minion keeps its own height.
        _minion.transform.position = new Vector3(_spawnPoint.position.x, _minion.transform.position.y, _spawnPoint.position.z);
        _minion.gameObject.SetActive(true);
        _minion.Spawned();

        TouchHandlerN.instance.AddNewEnemy(_minion.transform);
    }

    /// <summary>Shoots the summoner's own projectile, with its damage, at a random one of the player's minions.</summary>
    private void ShootProjectile()
    {
        // With no targets the shot is skipped, and Update still resets the timer, so the next try
        // comes a full interval later.
        if (enemies.Count == 0)
        {
            return;
        }

        ProjectileN _projectile = projectilePooled.Find(p => !p.gameObject.activeInHierarchy);
        if (_projectile == null)
        {
            GameObject _new = Instantiate(ArenaDatabase.instance.arenaEnemySummoner.projectilePrefab);
            // The tag is set only on creation; reused projectiles keep it.
            _new.tag = "EnemySummonerProjectile";
            _projectile = _new.GetComponent<ProjectileN>();
            projectilePooled.Add(_projectile);
        }

        _projectile.transform.position = transform.position;
        _projectile.Setup(enemies[Random.Range(0, enemies.Count)], projectileDamage, true);
        _projectile.gameObject.SetActive(true);
    }

    public void AddNewEnemy(Transform _newEnemy)
    {
        enemies.Add(_newEnemy);
    }

    public void RemoveDeadEnemy(Transform _deadEnemy)
    {
        enemies.Remove(_deadEnemy);
    }

    public bool IsDead()
    {
        return isDead;
    }

    public void Damaged(float _damage)
    {
        if (isDead)
        {
            return;
        }

        // A 100 hit with a multiplier of 1.5 takes 150 off and shows "150"; the shown number is
        // cut to an int, not rounded.
        currentHealth -= _damage * amplifyDmgMultiplier;
        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

        if (currentHealth <= 0)
        {
            // Clamped to 0, and Dead runs once, because isDead makes later hits return early.
            currentHealth = 0;
            Dead();
        }
    }

    public void Damaged(float _damage, bool _isCrit)
    {
        Damaged(_damage);
    }

    public void Damaged(float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        // A 100 hit with a hero killer multiplier of 0.5 becomes 150 before amplification.
        Damaged(_damage + _damage * _heroKillerDmgMult);
    }

    public void Heal(float _amount)
    {
        if (!isDead)
        {
            // A heal never raises health above the maximum read in Start.
            currentHealth = Mathf.Min(currentHealth + _amount, health);
        }
    }

    public void Slowed(float _slowAmount, float _slowDuration)
    {
        // A new slow replaces the older one, and cancelling the pending EndSlow means only the
        // latest duration ends it.
        slowAmount = _slowAmount;

        CancelInvoke("EndSlow");
        Invoke("EndSlow", _slowDuration);
    }

    private void EndSlow()
    {
        slowAmount = 1;
    }

    public void Activate_DPS_Instance(float _dps, float _duration)
    {
        if (dpsCorou != null)
        {
            StopCoroutine(dpsCorou);
        }

        // A new damage-over-time effect replaces the running one rather than stacking with it.
        dpsCorou = StartCoroutine(DPS_Corou(_dps, _duration));
    }

    private IEnumerator DPS_Corou(float _dps, float _duration)
    {
        // One tick each second after the wait. A duration of 3 hits three times, and 2.5 also hits
        // three times, at timer values 0, 1 and 2. Ticks after death do nothing, as Damaged
        // returns early.
        for (float timer = 0; timer < _duration; timer += 1)
        {
            yield return new WaitForSeconds(1);

            Damaged(_dps);
        }
    }

    public void AmplifyDamageReceived(float _multiplier, float _duration)
    {
        amplifyDmgMultiplier = _multiplier;

        // As with slows, only the latest duration restores the multiplier.
        CancelInvoke("EndAmplifyDamage");
        Invoke("EndAmplifyDamage", _duration);
    }

    private void EndAmplifyDamage()
    {
        amplifyDmgMultiplier = 1;
    }

    private void Dead()
    {
        isDead = true;

        // Finds every active MinionBehaviourN in the scene, from both sides, and kills it.
        MinionBehaviourN[] _minions = FindObjectsOfType<MinionBehaviourN>();
        for (int i = 0; i < _minions.Length; i++)
        {
            _minions[i].InstaDead();
        }

        winGO.SetActive(true);
        // The state is set to Win before the throne room loads.
        ArenaDatabase.instance.arenaState = ArenaDatabase.ArenaState.Win;

        loadScene.SetSceneToLoadName("throneRoomN");
        loadScene.StartLoadSceneSequence();
    }
}
