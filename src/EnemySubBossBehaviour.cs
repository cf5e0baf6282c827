/*
 * Runs a stationary sub-boss that attacks ally minions inside its range trigger, which feeds the
 * enemy list through AddNewEnemy and RemoveDeadEnemy. Each frame it drops dead minions, keeps or
 * picks a target and turns toward it. Unless stunned, it fires pooled projectiles on a timer that
 * slows down while a slow effect is active. Damage overloads scale hits by an amplify multiplier,
 * flash the body red, and drive a main health bar plus a delayed bar that drains behind it. At
 * zero health it plays the death animation, explodes after 1 s and deactivates after 1.5 s. Setup
 * changes starting health only if called before Start, because Start copies health into
 * currentHealth once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemySubBossBehaviour : MonoBehaviour, IBattleObject
{
    [SerializeField]
    private float health; 
    [SerializeField]
    private Image healthBarDelayFiling;
    [SerializeField]
    private Image healthBarFiling;
    private bool isDead;
    private float currentHealth;

    // "Shoot Projectile"
    [Header("Shoot projectile")]
    [SerializeField]
    private GameObject projectilePrefab;
    [SerializeField]
    private float projectileDamage;
    [SerializeField]
    private float shootProjectileInterval;
    [SerializeField]
    private Transform shootPoint;
    [SerializeField]
    private float attackAnimClipDamageTime;
    /// <summary>
    /// Reusable projectiles. An entry counts as free while its GameObject is inactive in the
    /// hierarchy.
    /// </summary>
    private List<ProjectileN> projectilePooled = new List<ProjectileN>();
    /// <summary>
    /// Counts up toward shootProjectileInterval and is reset to 0 after each shot attempt.
    /// </summary>
    private float shootProjectileTimer;

    // My Components
    [Header("My Components")]
    [SerializeField]
    private Animator myAnimator;
    [SerializeField]
    private Transform modelParent;
    [SerializeField]
    private GameObject[] inactiveOnExplodeGO;
    [SerializeField]
    private GameObject explodeParticle;
    [SerializeField]
    private Renderer[] myRenderers;
    /// <summary>
    /// Holds the colour each renderer had at Start, index for index with myRenderers, so red and
    /// blue tints can be undone.
    /// </summary>
    private Color[] materialInitialColors;
    private Coroutine hpBarDelay;
    private BossState myState;
    private MinionBehaviourN currentEnemyTargeted;
    private bool isSlowed;
    /// <summary>
    /// Divides the shot timer's rate while isSlowed is set, so 2 makes shots take twice as long.
    /// </summary>
    private float slowAmount;
    private bool isStunned;
    /// <summary>
    /// Absolute Time.time at which the latest stun ends. It is kept so overlapping stuns can take
    /// the later end.
    /// </summary>
    private float stunEndTime;
    private Coroutine dpsCorou;
    private Coroutine endSlowCorou;

    // Miscellanous
    [Header("Miscellanous")]
    [SerializeField]
    private List<MinionBehaviourN> enemies = new List<MinionBehaviourN>();

    private List<List<MinionBehaviourN>> minionsPooled = new List<List<MinionBehaviourN>>();

    /// <summary>
    /// Multiplies every incoming hit; 1 means no amplification.
    /// </summary>
    private float amplifyDmgMultiplier = 1;

    private void Start()
    {
        currentHealth = health;
        healthBarFiling.fillAmount = 1;

        materialInitialColors = new Color[myRenderers.Length];
        for (int i = 0; i < myRenderers.Length; i++)
        {
            // Reading .material makes Unity create a per-renderer material instance, so later
            // tints affect only this boss.
            materialInitialColors[i] = myRenderers[i].material.color;
        }

        // Initiate pooled projectiles
        for (int i = 0; i < 2; i++)
        {
            GameObject projectile = Instantiate(projectilePrefab);
            projectile.tag = "EnemySummonerProjectile";
            projectilePooled.Add(projectile.GetComponent<ProjectileN>());
        }
    }

    private void Update()
    {
        // Runs before targeting so a dead target is cleared before any distance checks use it.
        CheckAndRemoveDeadEnemyInRange();

        switch (myState)
        {
            case BossState.normal:
                FindNearestEnemy();
                // A stun pauses only the shot timer; targeting and turning continue.
                if (!isStunned)
                {
                    CheckShootProjectileTimer();
                }
                break;
            case BossState.dead:

                break;
            default:
                break;
        }
    }

    private void FindNearestEnemy()
    {
        // With no target, any listed enemy closer than 9999 units is taken. With a target, only an
        // enemy closer than the current one replaces it.
        if (currentEnemyTargeted == null)
        {
            SetNearestEnemy(9999);
        }
        else
        {
            float _currentEnemyDistance = Vector3.Distance(transform.position, currentEnemyTargeted.transform.position);
            SetNearestEnemy(_currentEnemyDistance);
            LookAtTarget();
        }
    }
    private void LookAtTarget()
    {
        modelParent.LookAt(currentEnemyTargeted.transform.position);
        // Keeps only the yaw from LookAt, so the model turns on the spot without tilting toward
        // targets above or below it.
        modelParent.localEulerAngles = new Vector3(0f, modelParent.localEulerAngles.y, 0f);
    }

    /// <summary>
    /// Takes the first enemy in list order that is closer than the given distance and stops
    /// searching. If none is closer, the current target is left unchanged.
    /// </summary>
    private void SetNearestEnemy(float _currentEnemyDistance)
    {
        int closestEnemyIndex = -1;
        for (int i = 0; i < enemies.Count; i++)
        {
            Vector3 enemyPos = enemies[i].transform.position;
            if (Vector3.Distance(enemyPos, transform.position) < _currentEnemyDistance)
            {
                closestEnemyIndex = i;
                currentEnemyTargeted = enemies[closestEnemyIndex];
                break;
            }
        }
    }
    private void CheckAndRemoveDeadEnemyInRange()
    {
        if (currentEnemyTargeted != null && currentEnemyTargeted.IsDead())
        {
            currentEnemyTargeted = null;
        }

        // Drops dead minions. Minions that leave the trigger are removed separately through
        // RemoveDeadEnemy.
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].IsDead())
            {
                enemies.RemoveAt(i);
            }
        }
    }

    private void CheckShootProjectileTimer()
    {
        // Timer
        if (shootProjectileTimer < shootProjectileInterval)
        {
            float _reduceRate = Time.deltaTime;
            if (isSlowed)
            {
                _reduceRate /= slowAmount;
            }
            shootProjectileTimer += _reduceRate;
            if (shootProjectileTimer >= shootProjectileInterval)
            {
                ShootProjectile();
                shootProjectileTimer = 0;
            }
        }
    }
    private void ShootProjectile()
    {
        // With nobody in range the caller still resets the timer, so the next attempt waits a full
        // interval.
        if (enemies.Count == 0)
        {
            return;
        }
        // Attack
        myAnimator.Play("Attack", 0, 0);

        // Invoke spawn projectile timing depending on attack animation clip's hit moment
        Invoke("SpawnProjectile", attackAnimClipDamageTime);
    }
    private void SpawnProjectile()
    {
        // Units Check
        if(currentEnemyTargeted == null)
        {
            return;
        }

        // Take projectile in pool
        ProjectileN _projectile = GetProjectileFromPool();
        _projectile.transform.position = shootPoint.position;
        _projectile.transform.forward = shootPoint.forward;

        // Spawn projectile
        _projectile.Setup(currentEnemyTargeted.transform, Random.Range(projectileDamage - 5, projectileDamage + 5), true);
        // Activated only after position, facing and Setup are applied, so it starts at the shoot
        // point.
        _projectile.gameObject.SetActive(true);
    }
    private ProjectileN GetProjectileFromPool()
    {
        // Return first available projectile in pool
        for (int i = 0; i < projectilePooled.Count; i++)
        {
            if (!projectilePooled[i].gameObject.activeInHierarchy)
            {
                return projectilePooled[i];
            }
        }

        // Create if not exists
        GameObject projectile = Instantiate(projectilePrefab);
        projectile.tag = "EnemyProjectile";
        ProjectileN projectileComp = projectile.GetComponent<ProjectileN>();
        projectilePooled.Add(projectileComp);
        return projectileComp;
    }
    /// <summary>
    /// If a drain is still pending, the delayed bar snaps to the health before this hit, then a new
    /// drain starts toward the new fill. For example, with 100 max health at 80, a 20 hit sets the
    /// main bar to 0.6 and the delayed bar drains from 0.8 over 0.8 s.
    /// </summary>
    public void Damaged(float _damage)
    {
        // When melee hero and Projectile attack, delay bar filing will lag (smooth damage) if still remain health
        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        // Check IsAlive
        if (currentHealth > 0)
        {
            currentHealth -= (_damage * amplifyDmgMultiplier);
            // The floating text shows the amplified damage truncated to a whole number.
            DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

            StopCoroutine(BodyFlashRedCorou());
            StartCoroutine(BodyFlashRedCorou());

            // Clamps to zero and calls Dead. Later hits fail the check above, so Dead runs once
            // from here.
            if (currentHealth <= 0)
            {
                currentHealth = 0;
                
                Dead();
            }
        }

        healthBarFiling.fillAmount = currentHealth / health;
        hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
    }
    /// <summary>
    /// Follows the same steps as the single-argument overload.
    /// </summary>
    public void Damaged(float _damage, bool _isCrit)
    {
        // When melee hero and Projectile attack, delay bar filing will lag (smooth damage) if still remain health
        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        // Check IsAlive
        if (currentHealth > 0)
        {
            currentHealth -= (_damage * amplifyDmgMultiplier);
            DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

            StopCoroutine(BodyFlashRedCorou());
            StartCoroutine(BodyFlashRedCorou());

            if (currentHealth <= 0)
            {
                currentHealth = 0;
                
                Dead();
            }
        }

        healthBarFiling.fillAmount = currentHealth / health;
        hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
    }
    public void Damaged(float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        // When melee hero and Projectile attack, delay bar filing will lag (smooth damage) if still remain health
        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        // Adds a fraction of the damage before amplification; for example, 50 with 0.5 becomes 75.
        _damage += _damage * _towerKillerDmgMult;

        // Check IsAlive
        if (currentHealth > 0)
        {
            currentHealth -= (_damage * amplifyDmgMultiplier);
            DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

            StopCoroutine(BodyFlashRedCorou());
            StartCoroutine(BodyFlashRedCorou());

            if (currentHealth <= 0)
            {
                currentHealth = 0;
                
                Dead();
            }
        }

        healthBarFiling.fillAmount = currentHealth / health;
        hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
    }
    private IEnumerator BodyFlashRedCorou()
    {
        // While slowed the flash is skipped, so the blue slow tint is not overwritten. Otherwise
        // it shows red for 0.1 s and then restores the Start colours.
        if (isSlowed)
        {
            yield break;
        }

        for (int i = 0; i < myRenderers.Length; i++)
        {
            myRenderers[i].material.color = Color.red;
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < myRenderers.Length; i++)
        {
            myRenderers[i].material.color = materialInitialColors[i];
        }
    }

    public void Activate_DPS_Instance(float _dps, float _duration)
    {
        // Replaces any running instance, so damage-over-time effects do not stack.
        if (dpsCorou != null)
        {
            StopCoroutine(dpsCorou);
        }
        dpsCorou = StartCoroutine(DPS_Corou(_dps, _duration));
    }
    private IEnumerator DPS_Corou(float _dps, float _duration)
    {
        float timer = 0;
        // The first tick comes after one second, and the count is the duration rounded up; for
        // example, 2.5 gives ticks at 1, 2 and 3 seconds, and 0 gives none.
        while (timer < _duration)
        {
            yield return new WaitForSeconds(1);
            // Uses the plain overload, so amplification applies but no tower multiplier does.
            Damaged(_dps);
            timer++;
        }
    }
    public void Slowed(float _slowAmount, float _slowDuration)
    {
        // Restarting the end timer means the latest call's amount and duration replace earlier
        // ones.
        if(endSlowCorou != null)
        {
            StopCoroutine(endSlowCorou);
        }

        isSlowed = true;
        slowAmount = _slowAmount;

        StopCoroutine(BodyFlashRedCorou());

        for (int i = 0; i < myRenderers.Length; i++)
        {
            myRenderers[i].material.color = Color.blue;
        }

        endSlowCorou = StartCoroutine(EndSlow(_slowDuration));
    }
    private IEnumerator EndSlow(float _slowDuration)
    {
        yield return new WaitForSeconds(_slowDuration);
        slowAmount = 0f;
        isSlowed = false;

        for (int i = 0; i < myRenderers.Length; i++)
        {
            myRenderers[i].material.color = materialInitialColors[i];
        }
    }
    public void Stunned(float _stunDuration)
    {
        // Update skips shooting while isStunned is set. Overlapping stuns last until the latest
        // scheduled end.
        isStunned = true;
        // For example, a 2 s stun at time 10 and then a 1 s stun at 10.5 keep the end at 12, and
        // EndStun is rescheduled for 1.5 s later.
        stunEndTime = Mathf.Max(stunEndTime, Time.time + _stunDuration);
        CancelInvoke("EndStun");
        Invoke("EndStun", stunEndTime - Time.time);
    }
    private void EndStun()
    {
        isStunned = false;
    }
    public void AmplifyDamageReceived(float _multiplier, float _duration)
    {
        // A new call replaces the multiplier and the timer rather than combining them with earlier
        // ones.
        amplifyDmgMultiplier = _multiplier;
        CancelInvoke("EndAmplifyDamage");
        Invoke("EndAmplifyDamage", _duration);
    }
    private void EndAmplifyDamage()
    {
        amplifyDmgMultiplier = 1;
    }

    // Dead
    private void Dead()
    {
        // isDead makes Heal return early, and the dead state stops Update from targeting and
        // shooting.
        isDead = true;
        myState = BossState.dead;
        myAnimator.Play("Dead");

        Invoke("Explode", 1);
        // DestroyMe only deactivates the object; nothing is destroyed.
        Invoke("DestroyMe", 1.5f);
    }
    private void Explode()
    {
        for (int i = 0; i < inactiveOnExplodeGO.Length; i++)
        {
            inactiveOnExplodeGO[i].SetActive(false);
        }
        explodeParticle.SetActive(true);
    }
    private void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    public void AddNewEnemy(MinionBehaviourN _newEnemy)
    {
        // List.Add accepts duplicates, and Remove takes out only the first match.
        enemies.Add(_newEnemy);
    }
    public void RemoveDeadEnemy(MinionBehaviourN _deadEnemy)
    {
        enemies.Remove(_deadEnemy);
    }

    public void Heal(float _amount)
    {
        if (isDead)
        {
            return;
        }

        // The text shows the requested amount even when the clamp below cuts it.
        currentHealth += _amount;
        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, "+" + ((int)_amount).ToString());

        if (currentHealth > health)
        {
            currentHealth = health;
        }

        healthBarFiling.fillAmount = currentHealth / health;
        // Both bars snap to the healed value, so no drain coroutine is needed.
        healthBarDelayFiling.fillAmount = healthBarFiling.fillAmount;
    }
    private IEnumerator HealthBarDelayFiling(float _targetFillAmount)
    {
        // Drains 0.25 of the bar per second; for example, 1.0 down to 0.5 takes 2 s. It stops once
        // the delayed bar reaches the target.
        while (healthBarDelayFiling.fillAmount > _targetFillAmount)
        {
            healthBarDelayFiling.fillAmount -= 0.25f * Time.deltaTime;
            yield return null;
        }
    }
    public bool IsDead()
    {
        return isDead;
    }

    public void Setup(SubBossData subBossData)
    {
        // Overwrites the inspector values but not currentHealth or the bar fill.
        this.health = subBossData.health;
        this.projectileDamage = subBossData.projectileDamage;
        this.shootProjectileInterval = subBossData.shootProjectileInterval;
        this.attackAnimClipDamageTime = subBossData.attackAnimClipDamageTime;
    }


    enum BossState { normal, dead }
}
