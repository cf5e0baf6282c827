/*
 * Drives a boss enemy in a battle: once Setup has loaded its stats and built object pools, Update
 * advances a match clock and, while the boss is in its normal state, three separate timers that
 * spawn minions, fire projectiles and trigger an area blast. An active slow scales all three
 * timers. The blast only charges while minions are registered in its trigger list through the
 * public add and remove methods. Projectiles pick random targets from the enemies list, filled in
 * the inspector or through AddNewEnemy. Damage, heals, damage-over-time, slows and damage
 * amplification all act on currentHealth and the health bars, and dropping below zero runs Dead,
 * which scores the win and loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-boss minion spawn table kept as parallel arrays: entry i of every array describes the same
/// minion type, and Setup and SpawnMinion index all of them with that same i, so the arrays need
/// matching lengths.
/// </summary>
[System.Serializable]
public class SpawnMinionProperties
{
	/// <summary>
	/// Holds one value per difficulty; callers index it with the integer value of the current
	/// Difficulty, so the three slots must cover every difficulty in use.
	/// </summary>
	[System.Serializable]
	public class MinionDifficultyPropertyInt
	{
		public int[] difficulty = new int[3];
	}

	[System.Serializable]
	public class MinionDifficultyPropertyFloat
	{
		public float[] difficulty = new float[3];
	}

	/// <summary>
	/// Ids looked up in MinionDatabaseN when a minion is configured; the length of this array sets
	/// how many spawn timers exist.
	/// </summary>
	public string[] minionIds;
	
	public GameObject[] minionPrefabs;
	/// <summary>
	/// How many minions of each type Setup creates up front; a pool still grows when every minion
	/// in it is active.
	/// </summary>
	public int[] minionPoolAmounts;

	public MinionDifficultyPropertyInt[] minionLevels;
	/// <summary>
	/// A minimum of -1 for the current difficulty switches off spawning of that type in
	/// CheckSpawnTimer.
	/// </summary>
	public MinionDifficultyPropertyFloat[] minionSpawnMinTime;
	public MinionDifficultyPropertyFloat[] minionSpawnMaxTime;
}

public class EnemyBossBehaviour : MonoBehaviour, IBattleObject
{
	#region Variables
	/// <summary>
	/// Set by the first Awake only; later instances leave it pointing at the first.
	/// </summary>
	public static EnemyBossBehaviour instance { get; private set; }

	public bool isEvent;

	private enum BossState { normal, skill, aoeExplosion, dead }

	[SerializeField] private float health;
	[SerializeField] private Text healthUiText;
	[SerializeField] private Image healthBarDelayFiling;
	[SerializeField] private Image healthBarFiling;

	private bool isDead;
	private float currentHealth;

	[Header("Difficulty Multiplier")]
	[SerializeField] private float normalMultiplier;
	[SerializeField] private float hardMultiplier;

	[Header("Game Timer")]
	[SerializeField] private Text gameTimerText;
	[SerializeField] private float matchTotalSeconds;

	private float gameTimer;

	[Header("Spawn")]
	[SerializeField] private SpawnMinionProperties spawnMinionProperties;
	[SerializeField] private Transform[] spawnPoints;

	/// <summary>
	/// BurstAttack rolls against the sum of these weights, so each entry counts in proportion to
	/// that sum.
	/// </summary>
	[Tooltip("Lvl 0(no burst), 1, 2, 3, 4, 5 | Make sure total 100 for now..?")]
	[SerializeField] private float[] burstProjectileChances = new float[6];

	private float totalSpawnWeight;

	private float[] spawnIntervals;
	private float[] spawnTimers;
	private float spawnTimer;

	[Header("Shoot projectile")]
	[SerializeField] private GameObject projectilePrefab;
	[SerializeField] private GameObject burstProjectilePrefab;
	[SerializeField] private float projectileDamage;
	[SerializeField] private float shootProjectileInterval;
	[Tooltip("Shoot how many times of projectile before calculate chance for burst.")]
	[SerializeField] private float shootCountTillBurstChance;
	[SerializeField] private Transform[] shootPoint;

	private List<ProjectileN> projectilePooled = new List<ProjectileN>();
	private List<ProjectileN> burstProjectilePooled = new List<ProjectileN>();

	/// <summary>
	/// Starts at -1 so the first increment in ShootProjectile yields 0; ShootProjectile describes
	/// the full cycle.
	/// </summary>
	private float currentShootCount = -1;

	private float shootProjectileTimer;

	private float totalBurstChanceWeight;

	/// <summary>
	/// Flips between 0 and 1, so regular shots alternate between the first two shoot points.
	/// </summary>
	private int currentSummonerProjectileSpawnPoint;

	[Header("Burst Aoe")]
	[SerializeField] private GameObject burstAoeGO;
	[SerializeField] private float burstAoeInterval;
	[SerializeField] private float burstAoeDamage;

	/// <summary>
	/// Minions currently inside the blast area; the blast timer only runs while this list is not
	/// empty.
	/// </summary>
	private List<MinionBehaviourN> minionsInAoeBurstTrigger = new List<MinionBehaviourN>();

	private float burstAoeTimer;

	[Header("My Components")]
	[SerializeField] private Animator myAnimator;
	[SerializeField] private Renderer myRenderer;

	private Color materialInitialColor;

	public GameObject winGO;

	public LoadScene tempLoadScene;

	private SummonerBehaviourN summoner;

	[Header("References")]
	[SerializeField] private Transform modelParent;
	[SerializeField] private Transform minionPoolParent;
	[SerializeField] private Transform projectilePoolParent;

	[Header("Miscellanous")]
	[SerializeField] private List<Transform> enemies = new List<Transform>();
	/// <summary>
	/// One pool per minion type, in the same order as the spawn table arrays.
	/// </summary>
	private List<List<MinionBehaviourN>> minionsPooled = new List<List<MinionBehaviourN>>();

	private Coroutine hpBarDelay;

	private BossState myState;

	private bool isSlowed;
	private float slowAmount;
	private Difficulty currentDifficulty;

	private bool initialized;

	private float startTime;
	/// <summary>
	/// Seconds after Setup before Update starts running any timers.
	/// </summary>
	private float waitTime = 3.1f;

	/// <summary>
	/// Scales every incoming hit in the Damaged overloads; set back to 1 when an amplification
	/// expires.
	/// </summary>
	private float amplifyDmgMultiplier = 1;

	private Coroutine dpsCorou;
	private Coroutine endSlowCorou;
	private bool isStunned;
	#endregion

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}

		// The summoner is found by tag, so a GameObject tagged Summoner with a SummonerBehaviourN
		// must exist when Awake runs.
		summoner = GameObject.FindGameObjectWithTag("Summoner").GetComponent<SummonerBehaviourN>();
	}

	private void Update()
	{
		// Setup sets initialized last, so no timer runs before stats, pools and intervals exist.
		if (!initialized)
		{
			return;
		}

		if (Time.time < startTime + waitTime)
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

		// Pruned every frame, even outside the normal state, so the blast works from the current
		// list of live minions.
		CheckAndRemoveDeadEnemyInRange();

		CheckGameTime();

		// Only the normal state advances the attack timers; during a blast they pause until
		// BurstAoeAttack sets the state back to normal.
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

    /// <summary>
    /// Counts the match clock down and shows it as minutes:seconds, so 125.7 seconds left shows as
    /// 02:05. Once it reaches zero, GameOver is called on the summoner. Dead also reads the
    /// remaining time to award a star.
    /// </summary>
    private void CheckGameTime()
    {
		matchTotalSeconds -= Time.deltaTime;
		if (matchTotalSeconds <= 0)
        {
			summoner.GameOver();
        }

		gameTimerText.text = string.Format("{0:00}:{1:00}", (int)(matchTotalSeconds / 60), (int)(matchTotalSeconds % 60));
	}

    /// <summary>
    /// Each minion type has its own timer and its own randomly drawn interval. While slowed,
    /// elapsed time is divided by slowAmount: at slowAmount 2 a 0.02 s frame adds only 0.01 s, so
    /// spawns come half as often.
    /// </summary>
    private void CheckSpawnTimer()
	{
		for (int i = 0; i < spawnTimers.Length; i++)
		{
			// A -1 minimum for the current difficulty marks this type as not spawning at that
			// difficulty, so its timer never advances.
			if (spawnMinionProperties.minionSpawnMinTime[i].difficulty[(int)currentDifficulty] == -1)
			{
				continue;
			}

			float calculatedTime = Time.deltaTime;
			if (isSlowed)
			{
				calculatedTime /= slowAmount;
			}
			spawnTimers[i] += calculatedTime;
			if (spawnTimers[i] >= spawnIntervals[i])
			{
				SpawnMinion(i);

				spawnTimers[i] = 0;

				// A new interval between min and max is drawn after each spawn, so the spacing
				// varies from one spawn to the next.
				spawnIntervals[i] = Random.Range((spawnMinionProperties.minionSpawnMinTime[i].difficulty[(int)currentDifficulty]), (spawnMinionProperties.minionSpawnMaxTime[i].difficulty[(int)currentDifficulty]));
			}
		}
	}

	/// <summary>
	/// Fires once each time the slow-adjusted timer reaches shootProjectileInterval, then starts
	/// again from zero; ShootProjectile may turn the shot into a burst.
	/// </summary>
	private void CheckShootProjectileTimer()
	{
		if (shootProjectileTimer < shootProjectileInterval)
		{
			float calculatedTime = Time.deltaTime;
			if (isSlowed)
			{
				calculatedTime /= slowAmount;
			}
			shootProjectileTimer += calculatedTime;

			if (shootProjectileTimer >= shootProjectileInterval)
			{
				ShootProjectile();

				shootProjectileTimer = 0;
			}
		}
	}

	/// <summary>
	/// The blast timer only charges while at least one minion is in the trigger and falls back to
	/// zero when none is, so each new group must wait the full burstAoeInterval.
	/// </summary>
	private void CheckBurstTimer()
	{
		if (minionsInAoeBurstTrigger.Count > 0)
		{
			float calculatedTime = Time.deltaTime;
			if (isSlowed)
			{
				calculatedTime /= slowAmount;
			}
			burstAoeTimer += calculatedTime;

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

	/// <summary>
	/// Plays the attack, waits 0.25 s for the swing, then hits every minion in the trigger once
	/// with damage drawn between burstAoeDamage - 5 and burstAoeDamage + 5 (40 gives 35 to 45). The
	/// effect stays visible for 1.5 s, and the aoeExplosion state pauses all three attack timers
	/// for that time.
	/// </summary>
	private IEnumerator BurstAoeAttack()
	{
		myState = BossState.aoeExplosion;
		myAnimator.Play("attack2", 0, 0);

		yield return new WaitForSeconds(0.25f);

		burstAoeGO.SetActive(true);
		
		for (int i = 0; i < minionsInAoeBurstTrigger.Count; i++)
		{
			minionsInAoeBurstTrigger[i].Damaged(Random.Range(burstAoeDamage-5,burstAoeDamage+5));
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

	/// <summary>
	/// Every call advances the shot counter. With shootCountTillBurstChance 3, three normal shots
	/// take the counter to 0, 1 and 2; the fourth call reaches 3, resets it to -1 and rolls a burst
	/// instead. With no targets nothing fires and the counter stays as it was.
	/// </summary>
	private void ShootProjectile()
	{
		if (enemies.Count == 0)
		{
			return;
		}

		currentShootCount += 1;
		
		if(currentShootCount >= shootCountTillBurstChance)
		{
			currentShootCount = -1;
			BurstAttack();

			return;
		}

		int enemyIndex = Random.Range(0, enemies.Count);

		// The attack animation never starts over the spawn animation, and an attack already
		// playing restarts only once it is past 85%, so rapid shots do not keep snapping it back
		// to the start.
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

		// The projectile is moved to the current shoot point before Setup and activation, and the
		// point index then flips for the next shot.
		ProjectileN proj = GetProjectileFromPool();
		proj.transform.position = shootPoint[currentSummonerProjectileSpawnPoint].position;
		proj.transform.forward = shootPoint[currentSummonerProjectileSpawnPoint].forward;
		proj.Setup(enemies[enemyIndex], projectileDamage, true);
		proj.gameObject.SetActive(true);

		currentSummonerProjectileSpawnPoint = currentSummonerProjectileSpawnPoint == 0 ? 1 : 0;
	}

	/// <summary>
	/// Weighted roll over burstProjectileChances: the roll lies between 0 and the summed weights,
	/// and the first level whose running total reaches it wins. With weights 40, 30, 20, 10, 0, 0
	/// and a roll of 55, the totals 40 and then 70 select level 1. If no total reaches the roll,
	/// level 0 is used.
	/// </summary>
	private void BurstAttack()
	{
		int burstType = 0;
		float burstRandomChance = 0;
		float randomBurstChance = Random.Range(0,totalBurstChanceWeight);
		for(int i = 0; i < burstProjectileChances.Length; i++)
		{
			burstRandomChance += burstProjectileChances[i];

			if(burstRandomChance >= randomBurstChance)
			{
				burstType = i;
				break;
			}
		}
		ShootBurstProjectile(burstType);
		
	}

	/// <summary>
	/// Level 0 falls back to a normal shot, which moves the counter from -1 to 0, so that shot
	/// counts toward the next cycle. Levels 1 to 5 fire 2, 4, 6, 8 and 10 burst projectiles from
	/// shoot points 0 upward, each at a random target, with damage scaled by
	/// ConstantsN.BURST_PROJECTILE_DMG_MULT. Level 5 therefore needs at least ten shoot points.
	/// </summary>
	private void ShootBurstProjectile(int _burstLevel)
	{
		if (enemies.Count == 0)
		{
			return;
		}

		myAnimator.Play("attack1", 0, 0);

		switch (_burstLevel)
		{
			case 0:
				ShootProjectile();
				break;

			case 1:
				for (int i = 0; i < 2; i++)
				{
					int enemyIndex = Random.Range(0, enemies.Count);

					ProjectileN proj = GetBurstProjectileFromPool();
					proj.transform.position = shootPoint[i].position;
					proj.transform.forward = shootPoint[i].forward;
					proj.Setup(enemies[enemyIndex], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
					proj.gameObject.SetActive(true);
				}
				break;

			case 2:
				for (int i = 0; i < 4; i++)
				{
					int enemyIndex = Random.Range(0, enemies.Count);

					ProjectileN proj = GetBurstProjectileFromPool();
					proj.transform.position = shootPoint[i].position;
					proj.transform.forward = shootPoint[i].forward;
					proj.Setup(enemies[enemyIndex], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
					proj.gameObject.SetActive(true);
				}
				break;

			case 3:
				for (int i = 0; i < 6; i++)
				{
					int enemyIndex = Random.Range(0, enemies.Count);

					ProjectileN proj = GetBurstProjectileFromPool();
					proj.transform.position = shootPoint[i].position;
					proj.transform.forward = shootPoint[i].forward;
					proj.Setup(enemies[enemyIndex], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
					proj.gameObject.SetActive(true);
				}
				break;

			case 4:
				for (int i = 0; i < 8; i++)
				{
					int enemyIndex = Random.Range(0, enemies.Count);

					ProjectileN proj = GetBurstProjectileFromPool();
					proj.transform.position = shootPoint[i].position;
					proj.transform.forward = shootPoint[i].forward;
					proj.Setup(enemies[enemyIndex], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
					proj.gameObject.SetActive(true);
				}
				break;

			case 5:
				for (int i = 0; i < 10; i++)
				{
					int enemyIndex = Random.Range(0, enemies.Count);

					ProjectileN proj = GetBurstProjectileFromPool();
					proj.transform.position = shootPoint[i].position;
					proj.transform.forward = shootPoint[i].forward;
					proj.Setup(enemies[enemyIndex], projectileDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
					proj.gameObject.SetActive(true);
				}
				break;
		}
	}

	/// <summary>
	/// Returns the first inactive projectile in the pool; when all are in flight, a new one is
	/// created, tagged and added, so the pool only grows.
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

		GameObject proj = Instantiate(projectilePrefab);
		proj.tag = "EnemySummonerProjectile";
		ProjectileN projectile = proj.GetComponent<ProjectileN>();
		projectilePooled.Add(projectile);
		return projectile;
	}

	/// <summary>
	/// Works like GetProjectileFromPool for burst projectiles; Setup prepares ten, enough for one
	/// level 5 burst.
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

		GameObject proj = Instantiate(burstProjectilePrefab);
		proj.tag = "EnemySummonerProjectile";
		ProjectileN projectile = proj.GetComponent<ProjectileN>();
		burstProjectilePooled.Add(projectile);
		return projectile;
	}

	/// <summary>
	/// Reuses an inactive minion of the given type, or creates one and configures it with that
	/// type's level for the current difficulty. The minion is then placed near a random spawn point
	/// and activated. Every minion that goes live is passed to Spawned and registered with
	/// TouchHandlerN.
	/// </summary>
	private void SpawnMinion(int _minionIndex)
	{
		myAnimator.Play("spawn", 0, 0);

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
			GameObject minionSpawned = Instantiate(spawnMinionProperties.minionPrefabs[_minionIndex]);
			tempMinion = minionSpawned.GetComponent<MinionBehaviourN>();
			tempMinion.SetupPropertiesEnemyMinion(MinionDatabaseN.instance.GetMinionWithId(spawnMinionProperties.minionIds[_minionIndex]), spawnMinionProperties.minionLevels[_minionIndex].difficulty[(int)currentDifficulty]);
			minionSpawned.transform.SetParent(minionPoolParent);

			minionsPooled[_minionIndex].Add(tempMinion);
		}

		// This adds an offset of -3..3 on x and -3..3 on z to the chosen spawn point; the minion
		// keeps its own height.
		Vector2 randomHorizontalSpawnPos = new Vector2(-3f, -3f) + new Vector2(Random.Range(0, 6f), Random.Range(0, 6f));
		var _tempRandomSpawnPoint = Random.Range(0, spawnPoints.Length);
		tempMinion.transform.position = new Vector3(spawnPoints[_tempRandomSpawnPoint].position.x + randomHorizontalSpawnPos.x, tempMinion.transform.position.y, spawnPoints[_tempRandomSpawnPoint].position.z + randomHorizontalSpawnPos.y);

		tempMinion.gameObject.SetActive(true);

		// A minion with no troops is spawned alone; otherwise there is a 7% chance (a roll from 0
		// to 100 at or below 7) of also bringing TroopCount extra minions of the same type.
		if (tempMinion.TroopCount() == 0)
		{
			tempMinion.Spawned();

			TouchHandlerN.instance.AddNewEnemy(tempMinion.transform);
		}
        else
        {
			float gatherTroopChance=Random.Range(0.0f,100.0f);
			if(gatherTroopChance<=7)
            {
				for (int i = 0; i < tempMinion.TroopCount(); i++)
				{
					MinionBehaviourN tempTroopMinion = null;
					// The leader is already active, so this search cannot return it as a troop
					// member.
					for (int j = 0; j < minionsPooled[_minionIndex].Count; j++)
					{
						if (!minionsPooled[_minionIndex][j].gameObject.activeInHierarchy)
						{
							tempTroopMinion = minionsPooled[_minionIndex][j];
							break;
						}
					}

					if (tempTroopMinion == null)
					{
						GameObject minionSpawned = Instantiate(spawnMinionProperties.minionPrefabs[_minionIndex]);
						tempTroopMinion = minionSpawned.GetComponent<MinionBehaviourN>();
						minionSpawned.transform.SetParent(minionPoolParent);

						tempTroopMinion.SetupPropertiesEnemyMinion(MinionDatabaseN.instance.GetMinionWithId(spawnMinionProperties.minionIds[_minionIndex]), spawnMinionProperties.minionLevels[_minionIndex].difficulty[(int)currentDifficulty]);

						minionsPooled[_minionIndex].Add(tempTroopMinion);
					}

					// Troops line up behind the leader along -x in steps of 3: the first at the
					// leader's x - 3, the second at x - 6, all at the leader's z.
					tempTroopMinion.transform.position = new Vector3(tempMinion.transform.position.x - ((i + 1) * 3), tempTroopMinion.transform.position.y, tempMinion.transform.position.z);

					tempTroopMinion.gameObject.SetActive(true);
					
					tempTroopMinion.Spawned();

					TouchHandlerN.instance.AddNewEnemy(tempTroopMinion.transform);
				}
			}

			tempMinion.Spawned();

			TouchHandlerN.instance.AddNewEnemy(tempMinion.transform);
		}

		// The tutorial is told only about the first enemy minion summoned, guarded by
		// eMinionSummoned.
		if (TutorialManager.instance.tutorial && !TutorialManager.instance.eMinionSummoned)
        {
			TutorialManager.instance.EnemyMinionSummoned();
			TutorialManager.instance.eMinionSummoned = true;
        }
	}

	/// <summary>
	/// Applies a hit scaled by amplifyDmgMultiplier. A delayed-bar animation that is still running
	/// is stopped first, with the delayed bar snapped to the pre-hit fraction, so the new drain
	/// starts from the old health. The main bar jumps to the new fraction at once, and
	/// HealthBarDelayFiling drains the delayed bar toward it.
	/// </summary>
	public void Damaged(float _damage)
	{
		if (isDead)
		{
			return;
		}

		if (hpBarDelay != null)
		{
			healthBarDelayFiling.fillAmount = currentHealth / health;

			StopCoroutine(hpBarDelay);
		}

		currentHealth -= _damage * amplifyDmgMultiplier;

		DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

		StopCoroutine(BodyFlashRedCorou());
		StartCoroutine(BodyFlashRedCorou());

		// On death both bars and the text are set to zero and no drain is started.
		if (currentHealth < 0)
		{
			currentHealth = 0;

			Dead();

			healthUiText.text = 0 + "/" + (int)health;
			healthBarFiling.fillAmount = 0;
			healthBarDelayFiling.fillAmount = 0;
		}
		else
		{
			healthUiText.text = (int)currentHealth + "/" + (int)health;
			healthBarFiling.fillAmount = currentHealth / health;

			hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
		}
	}

	/// <summary>
	/// Behaves exactly like the single-argument overload; _isCrit is not read.
	/// </summary>
	public void Damaged(float _damage, bool _isCrit)
    {
        if (isDead)
        {
            return;
        }

        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;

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

            healthUiText.text = 0 + "/" + (int)health;
            healthBarFiling.fillAmount = 0;
            healthBarDelayFiling.fillAmount = 0;
        }
        else
        {
            healthUiText.text = (int)currentHealth + "/" + (int)health;
            healthBarFiling.fillAmount = currentHealth / health;

            hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
        }
    }

	public void Damaged(float _damage,float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
		if (isDead)
		{
			return;
		}

		if (hpBarDelay != null)
		{
			healthBarDelayFiling.fillAmount = currentHealth / health;

			StopCoroutine(hpBarDelay);
		}

		// The hero-killer share adds on top of base damage and amplify scales the sum: 100 with
		// amplify 1 and heroKiller 0.5 deals 150. _towerKillerDmgMult is not used.
		_damage = (_damage + _damage * _heroKillerDmgMult) * amplifyDmgMultiplier;
		currentHealth -= _damage;

		DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)_damage).ToString());

		StopCoroutine(BodyFlashRedCorou());
		StartCoroutine(BodyFlashRedCorou());

		if (currentHealth < 0)
		{
			currentHealth = 0;

			Dead();

			healthUiText.text = 0 + "/" + (int)health;
			healthBarFiling.fillAmount = 0;
			healthBarDelayFiling.fillAmount = 0;
		}
		else
		{
			healthUiText.text = (int)currentHealth + "/" + (int)health;
			healthBarFiling.fillAmount = currentHealth / health;

			hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
		}
	}

	/// <summary>
	/// Skipped while slowed so the blue slow tint stays; otherwise the body turns red for 0.1 s and
	/// then returns to the colour cached in Setup.
	/// </summary>
	private IEnumerator BodyFlashRedCorou()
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
	/// A new damage-over-time replaces any one already running instead of stacking with it.
	/// </summary>
	public void Activate_DPS_Instance(float _dps, float _duration)
	{
		if (dpsCorou != null)
		{
			StopCoroutine(dpsCorou);
		}

		dpsCorou = StartCoroutine(DPS_Corou(_dps, _duration));
	}

	/// <summary>
	/// Deals _dps once per second until the counted seconds reach _duration. A duration of 3 hits
	/// at 1, 2 and 3 s, and 2.5 also hits three times because the check comes before each wait.
	/// Each tick goes through Damaged, so amplification applies.
	/// </summary>
	private IEnumerator DPS_Corou(float _dps, float _duration)
	{
		float timer = 0;
		while (timer < _duration)
		{
			yield return new WaitForSeconds(1);

			Damaged(_dps);

			timer += 1;
		}
	}

	/// <summary>
	/// A new slow replaces the amount and restarts the expiry timer, so the latest call's duration
	/// wins. The timers divide elapsed time by slowAmount, so values above 1 slow the boss.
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
	/// After the duration, clears the slow and restores the original colour.
	/// </summary>
	private IEnumerator EndSlow(float _slowDuration)
	{
		yield return new WaitForSeconds(_slowDuration);

		slowAmount = 0;
		isSlowed = false;

		myRenderer.material.color = materialInitialColor;
	}

	/// <summary>
	/// Sets isStunned and schedules EndStun through Invoke after _stunDuration seconds.
	/// </summary>
	public void Stunned(float _stunDuration)
	{
		isStunned = true;

		Invoke("EndStun", _stunDuration);
	}

	private void EndStun()
	{
		isStunned = false;
	}

	/// <summary>
	/// The pending reset is cancelled before a new one is scheduled, so the latest call's duration
	/// decides when the multiplier returns to 1.
	/// </summary>
	public void AmplifyDamageReceived(float _multiplier, float _duration)
	{
		amplifyDmgMultiplier = _multiplier;

		CancelInvoke("EndAmplifyDamage");

		Invoke("EndAmplifyDamage", _duration);
	}

	private void EndAmplifyDamage()
	{
		amplifyDmgMultiplier = 1;
	}

	/// <summary>
	/// Puts the boss in the dead state, updates quest and event counters, calls InstaDead on every
	/// active MinionBehaviourN in the scene, shows the win object and scores the match. Stars start
	/// at 1, with one more if the summoner keeps over 60% health and one more if over 90 s remain,
	/// for at most 3. The scene load waits for the win cutscene only on the last stage.
	/// </summary>
	private void Dead()
	{
		isDead = true;

		myState = BossState.dead;
		myAnimator.Play("dead");

		if (!isEvent)
		{
			DialogueController.instance.LoseDialogue();
		}

        if (SaveDataManagerN.instance.saveData.activeQuestSaveDatas.Count > 0)
        {
            SaveDataManagerN.instance.saveData.activeQuestSaveDatas[2].currentCount++;
        }
        if(isEvent)
        {
            ChristmasEventData.instance.killAmount += 100;
        }

		MinionBehaviourN[] minions = FindObjectsOfType<MinionBehaviourN>();
		for(int i = 0;i < minions.Length; i++)
        {
			minions[i].InstaDead();
        }

		winGO.SetActive(true);

		Statics.wonMatch = true;
		Statics.starRewardedForMatch = 1;
		if (summoner.GetCurrentHealthPercentage() > 0.6f)
		{
			Statics.starRewardedForMatch += 1;
		}
		if (matchTotalSeconds > 90)
		{
			Statics.starRewardedForMatch += 1;
		}

		if(TutorialManager.instance.tutorial)
        {
			TutorialManager.instance.WinGame();
		}

		if (Statics.selectedStageDetail.isLastStage)
        {
			WinCutscene.Instance.ShowCutscene(SaveDataManagerN.instance.saveData.battleWorldChosen, () => {
				tempLoadScene.StartLoadSceneSequence();
			});
			
        }
		else
        {
			tempLoadScene.StartLoadSceneSequence();
		}
	}

	/// <summary>
	/// Targets for projectiles; each shot picks one at random, and an empty list means no shot.
	/// </summary>
	public void AddNewEnemy(Transform _newEnemy)
	{
		enemies.Add(_newEnemy);
	}

	public void RemoveDeadEnemy(Transform _deadEnemy)
	{
		enemies.Remove(_deadEnemy);
	}

	/// <summary>
	/// Feeds the blast list read by CheckBurstTimer and BurstAoeAttack.
	/// </summary>
	public void AddNewEnemyToBurstAoeTrigger(MinionBehaviourN _newEnemy)
	{
		minionsInAoeBurstTrigger.Add(_newEnemy);
	}

	public void RemoveEnemyFromBurstAoeTrigger(MinionBehaviourN _enemy)
	{
		minionsInAoeBurstTrigger.Remove(_enemy);
	}

	/// <summary>
	/// Heals are ignored after death and capped at max health; both bars snap to the new fraction
	/// with no delayed drain. The popup shows the requested amount even when the cap cuts it.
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

			healthUiText.text = (int)currentHealth + "/" + (int)health;
			healthBarFiling.fillAmount = currentHealth / health;
			healthBarDelayFiling.fillAmount = healthBarFiling.fillAmount;
		}		
	}

	/// <summary>
	/// Lowers the delayed bar by 0.05 of the full bar per second until it reaches the target, so
	/// going from 1.0 to 0.5 takes 10 s.
	/// </summary>
	private IEnumerator HealthBarDelayFiling(float _targetFillAmount)
	{
		while (healthBarDelayFiling.fillAmount > _targetFillAmount)
		{
			healthBarDelayFiling.fillAmount -= 0.05f * Time.deltaTime;

			yield return null;
		}
	}

	public bool IsDead()
	{
		return isDead;
	}

	/// <summary>
	/// Must run before Update does anything. Copies the boss data, parents the model under
	/// modelParent, and caches its Animator, its SkinnedMeshRenderer and its base colour. The
	/// minion pools are built in spawn-table order so that pool i matches type i, and two regular
	/// and ten burst projectiles are created in advance.
	/// </summary>
	public void Setup(BossData bossData, GameObject boss)
	{
		currentDifficulty = Statics.chosenStageDifficulty;

		health = bossData.health;
		normalMultiplier = bossData.normalMultiplier;
		hardMultiplier = bossData.hardMultiplier;
		spawnMinionProperties = bossData.spawnMinionProperties;
		projectileDamage = bossData.projectileDamage;
		shootProjectileInterval = bossData.shootProjectileInterval;
		shootCountTillBurstChance = bossData.shootCountTillBurstChance;
		burstProjectileChances = bossData.burstProjectileChances;
		burstAoeInterval = bossData.burstAoeInterval;
		burstAoeDamage = bossData.burstAoeDamage;

	    //custom skin apply
	    boss.gameObject.SetActive(true);
	    boss.transform.SetParent(modelParent,false);
	    myAnimator = boss.GetComponent<Animator>();
	    myRenderer = boss.GetComponentInChildren<SkinnedMeshRenderer>();
	    
	    materialInitialColor = myRenderer.material.color;

		spawnIntervals = new float[spawnMinionProperties.minionIds.Length];
		spawnTimers = new float[spawnMinionProperties.minionIds.Length];

		for (int j1 = 0; j1 < spawnMinionProperties.minionPoolAmounts.Length; j1++)
		{
			List<MinionBehaviourN> tempPool = new List<MinionBehaviourN>();

			for (int j = 0; j < spawnMinionProperties.minionPoolAmounts[j1]; j++)
			{
				GameObject minionSpawned = Instantiate(spawnMinionProperties.minionPrefabs[j1]);
				minionSpawned.transform.SetParent(minionPoolParent);
				MinionBehaviourN tempMinion = minionSpawned.GetComponent<MinionBehaviourN>();

				tempMinion.SetupPropertiesEnemyMinion(MinionDatabaseN.instance.GetMinionWithId(spawnMinionProperties.minionIds[j1]), spawnMinionProperties.minionLevels[j1].difficulty[(int)currentDifficulty]);

				tempPool.Add(tempMinion);
			}

			minionsPooled.Add(tempPool);
		}

		for (int spawnPrj = 0; spawnPrj < 2; spawnPrj++)
		{
			GameObject proj = Instantiate(projectilePrefab);
			proj.tag = "EnemySummonerProjectile";
			proj.transform.SetParent(projectilePoolParent);
			projectilePooled.Add(proj.GetComponent<ProjectileN>());
		}

		for (int spawnPrj = 0; spawnPrj < 10; spawnPrj++)
		{
			GameObject proj = Instantiate(burstProjectilePrefab);
			proj.tag = "EnemySummonerProjectile";
			proj.transform.SetParent(projectilePoolParent);
			burstProjectilePooled.Add(proj.GetComponent<ProjectileN>());
		}

		// Every type gets its first interval here, so spawning follows the drawn schedule once the
		// wait after Setup has passed.
		for (int i = 0; i < spawnIntervals.Length; i++)
		{
			spawnIntervals[i] = Random.Range(spawnMinionProperties.minionSpawnMinTime[i].difficulty[(int)currentDifficulty], spawnMinionProperties.minionSpawnMaxTime[i].difficulty[(int)currentDifficulty]);
		}

		// Update waits waitTime seconds counted from this moment.
		startTime = Time.time;

		gameTimerText.text = string.Format("{0:00}:{1:00}", (int)(matchTotalSeconds / 60), (int)(matchTotalSeconds % 60));

		// Only normal and hard scale health, projectile damage and blast damage; any other
		// difficulty keeps the base values. Health 1000 with hardMultiplier 1.5 starts at 1500.
		switch (currentDifficulty)
		{
			case Difficulty.normal:
				health *= normalMultiplier;
				projectileDamage *= normalMultiplier;
				burstAoeDamage *= normalMultiplier;
				break;

			case Difficulty.hard:
				health *= hardMultiplier;
				projectileDamage *= hardMultiplier;
				burstAoeDamage *= hardMultiplier;
				break;
		}

		// Set after scaling so the boss starts full at the scaled maximum.
		currentHealth = health;
		healthUiText.text = (int)currentHealth + "/" + (int)health;
		healthBarFiling.fillAmount = 1;

		// This sum is the roll range in BurstAttack.
		for (int i = 0; i < burstProjectileChances.Length; i++)
		{
			totalBurstChanceWeight += burstProjectileChances[i];
		}

		// Set last so Update runs only once everything above is ready.
		initialized = true;
	}
}
