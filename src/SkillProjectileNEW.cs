/*
 * Drives a skill effect object in one of three modes chosen by flags: a moving projectile that
 * flies forward until its trigger hits something, a random mode that places a series of blasts
 * around a target point, or an area that stays put for a duration. Spawn and SpawnForBoss place
 * and arm it for the player side or a boss side. Update runs the per-frame movement and timers,
 * and OnTriggerEnter applies damage and slows. Each current stat starts from its base value and
 * grows in LevelUp, and the GetNext methods preview that growth for the level after the present
 * one. Every ending path runs DelayDeactivation, which hides the object at startPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillProjectileNEW : MonoBehaviour
{
    /// <summary>
    /// When set, Awake keeps every current stat as it is instead of copying the base values into
    /// it.
    /// </summary>
    public bool instantiatedInBattle { get; set; }

    public int manaCost;
    public int manaCostIncrement;
    public float manaCostMultiplier;
    public int currentManaCost;

    public float cooldown;
    public float currentCooldown;
    
    [Header("Damage Type")]
    public float damage;
    public int damageIncrement;
    public float damageMultiplier;
    public float currentDamage;

    [Header("Debuff Type")]
    public float debuffDuration;
    public float debuffDurationIncrement;
    public float debuffDurationMultiplier;
    public float currentDebuffDuration;
    
    public float minionSlowMs;
    public float minionSlowMsIncrement;
    public float minionSlowMsMultiplier;
    public float currentMinionSlowMs;

    [Header("Different Projectiles")]
    [Header("Moving Projectiles")]
    public bool isMoving;
    public float travelSpeed;
    public float currentTravelSpeed;
    public ParticleSystem[] hitMinionDespawnParticles;
    public ParticleSystem[] hitBossDespawnParticles;
    public ParticleSystem[] allDespawnParticles;
    public ParticleSystem[] projectileParticles;
    /// <summary>
    /// Home position: moving player projectiles launch from here, boss projectiles aim at it, and
    /// DelayDeactivation returns the object here.
    /// </summary>
    [SerializeField] Vector3 startPos;
    /// <summary>
    /// Set on impact so that Update stops moving the projectile while its despawn particles play;
    /// each spawn clears it.
    /// </summary>
    bool stopMoving;

    [Header("Aoe Blasts")]
    public bool isStatic;
    public bool isWall;
    public float duration;
    public float durationIncrement;
    public float durationMultiplier;
    public float currentDuration;
    public float damageDelay;
    public float currentDamageDelay;
    public float damageTick;
    public float currentDamageTick;

    [Header("Random Blasts")]
    public bool isRandom;
    public float xRandom;
    public float zRandom;
    public float lifetimePerBlast;
    public int numberOfBlast;
    public int blastIncrementEveryXLevel;
    public int currentNumberOfBlast;

    [Header("Camera Shake")]
    public float castShakeAmount;
    public float castShakeDuration;
    public float impactShakeAmount;
    public float impactShakeDuration;

    SkillNEW skillProperties;

    public Collider myCollider;

    /// <summary>
    /// Target point of the spawn; every later blast is offset randomly around this point, not
    /// around the previous blast.
    /// </summary>
    Vector3 currentBlastCenter;
    float lifetimePerBlastTimer;
    float damageDelayTimer;
    float durationTimer;
    /// <summary>
    /// Blasts placed so far in the current cast; Spawn counts the first, SpawnNewBlast counts the
    /// rest, and Update resets it to zero when the series ends.
    /// </summary>
    int currentBlastedNumber;

    /// <summary>
    /// Chooses which side OnTriggerEnter hits: player skills hit the Boss and Enemy tags, while
    /// boss skills hit the Player and Troop tags and report the results to ownerOfSkill.
    /// </summary>
    public bool isBossSkill { get; set; }
    public BossBehaviour ownerOfSkill { get; set; }

    void Awake()
    {
        skillProperties = GetComponent<SkillNEW>();
        
        if(instantiatedInBattle) return;
        currentManaCost = manaCost;
        currentCooldown = cooldown;
        currentDamage = damage;
        currentTravelSpeed = travelSpeed;
        currentDuration = duration;
        currentDamageDelay = damageDelay;
        currentDamageTick = damageTick;
        currentNumberOfBlast = numberOfBlast;
        currentMinionSlowMs = minionSlowMs;
        currentDebuffDuration = debuffDuration;
    }

    void Update()
    {
        // Moving projectiles return here, so the blast and duration timers below never run for
        // them; they end only through a trigger hit.
        if(isMoving)
        {
            if(!stopMoving) transform.position += transform.forward * currentTravelSpeed * Time.deltaTime;
            return;
        }

        if(isRandom)
        {
            if(lifetimePerBlastTimer > 0) 
            {
                lifetimePerBlastTimer -= Time.deltaTime;
                // Example with currentNumberOfBlast 3: Spawn places blast 1 and each expiry places
                // blasts 2 and 3. When the third expires the count equals 3, so the count is reset
                // and the object is deactivated one second later.
                if(lifetimePerBlastTimer <= 0)
                {
                    if(currentBlastedNumber != currentNumberOfBlast)
                    {
                        StartCoroutine(SpawnNewBlast());
                    }
                    else
                    {
                        currentBlastedNumber = 0;
                        StartCoroutine(DelayDeactivation(1));
                    }
                }
            }
        }
        else
        {
            if(damageDelayTimer > 0) 
            {
                damageDelayTimer -= Time.deltaTime;
                // Damage delay: the collider stays off from the spawn until this timer runs out,
                // so nothing in the area is hit before then.
                if(damageDelayTimer <= 0) myCollider.enabled = true;
            }
            if(durationTimer > 0)
            {
                durationTimer -= Time.deltaTime;
                // The timer only counts down while it is positive, so this branch is reached once
                // per spawn and starts a single deactivation.
                if(durationTimer <= 0)
                {
                    StartCoroutine(DelayDeactivation(1));
                }
            }
        }
    }

    /// <summary>
    /// Counts the blast and restarts its lifetime before yielding, so Update does not start a
    /// second blast while this one waits for the frame to end.
    /// </summary>
    IEnumerator SpawnNewBlast()
    {
        currentBlastedNumber++;
        lifetimePerBlastTimer = lifetimePerBlast;
        // The collider is turned off and the particles are cleared before the move, so the old
        // effect does not trail to the new spot; the collider is turned back on only after the
        // move.
        myCollider.enabled = false;
        foreach(ParticleSystem ps in projectileParticles)
        {
            ps.Stop();
            ps.Clear();
        }
        yield return new WaitForEndOfFrame();

        // New spot: the blast center shifted by up to xRandom and zRandom in each direction, with
        // y fixed at 0.
        transform.position = new Vector3(currentBlastCenter.x + UnityEngine.Random.Range(-xRandom, xRandom), 0, currentBlastCenter.z + UnityEngine.Random.Range(-zRandom, zRandom));
        myCollider.enabled = true;
        foreach(ParticleSystem ps in projectileParticles)
        {
            ps.Play();
        }
    }

    /// <summary>
    /// Places the effect for a player cast. Moving projectiles start at startPos and face the
    /// target at startPos height, so they fly level. Random mode records the center and places the
    /// first blast. Other modes start their duration and damage delay, then sit on the ground at
    /// the target (static) or at x 0 (wall).
    /// </summary>
    public void Spawn(Vector3 _targetPos)
    {
        myCollider.enabled = true;
        if(isMoving)
        {
            transform.position = startPos;
            transform.LookAt(new Vector3(_targetPos.x, startPos.y, _targetPos.z));
            stopMoving = false;
        }
        else if(isRandom)
        {
            currentBlastCenter = _targetPos;
            currentBlastedNumber++;
            lifetimePerBlastTimer = lifetimePerBlast;
            transform.position = new Vector3(_targetPos.x + UnityEngine.Random.Range(-xRandom, xRandom), 0, _targetPos.z + UnityEngine.Random.Range(-zRandom, zRandom));
        }
        else
        {
            durationTimer = currentDuration;
            damageDelayTimer = currentDamageDelay;
            // With a positive delay, the collider enabled above is switched off again until the
            // damage delay in Update runs out.
            if(currentDamageDelay > 0) myCollider.enabled = false;
            if(isStatic)
            {
                transform.position = new Vector3(_targetPos.x, 0, _targetPos.z);
            }
            else if(isWall)
            {
                // Wall z is capped at 8: a target at z 12 puts the wall at z 8, and a target at z
                // 5 puts it at z 5.
                transform.position = new Vector3(0, 0, _targetPos.z > 8f ? 8f : _targetPos.z);
            }
        }
    }

    /// <summary>
    /// Works like Spawn for a boss cast, except that moving projectiles start at the boss's
    /// position, at startPos height, and face startPos.
    /// </summary>
    public void SpawnForBoss(Vector3 _targetPos)
    {
        myCollider.enabled = true;
        if (isMoving)
        {
            Vector3 _bossPos = ownerOfSkill.transform.position;
            transform.position = new Vector3(_bossPos.x, startPos.y, _bossPos.z);
            transform.LookAt(new Vector3(startPos.x, startPos.y, startPos.z));
            stopMoving = false;
        }
        else if (isRandom)
        {
            currentBlastCenter = _targetPos;
            currentBlastedNumber++;
            lifetimePerBlastTimer = lifetimePerBlast;
            transform.position = new Vector3(_targetPos.x + UnityEngine.Random.Range(-xRandom, xRandom), 0, _targetPos.z + UnityEngine.Random.Range(-zRandom, zRandom));
        }
        else
        {
            durationTimer = currentDuration;
            damageDelayTimer = currentDamageDelay;
            if (currentDamageDelay > 0) myCollider.enabled = false;
            if (isStatic)
            {
                transform.position = new Vector3(_targetPos.x, 0, _targetPos.z);
            }
            else if (isWall)
            {
                // Unlike the player wall, the boss wall keeps z at 8 or more: a target at z 5 puts
                // it at z 8, and a target at z 12 puts it at z 12.
                transform.position = new Vector3(0, 0, _targetPos.z < 8f ? 8f : _targetPos.z);
            }
        }
    }

    /// <summary>
    /// Restores the same current stats that Awake fills to their base values; the blast count and
    /// any running timers are left alone.
    /// </summary>
    public void ResetLevel()
    {
        currentManaCost = manaCost;
        currentCooldown = cooldown;
        currentDamage = damage;
        currentTravelSpeed = travelSpeed;
        currentDuration = duration;
        currentDamageDelay = damageDelay;
        currentDamageTick = damageTick;
        currentNumberOfBlast = numberOfBlast;
        currentMinionSlowMs = minionSlowMs;
        currentDebuffDuration = debuffDuration;
    }

    /// <summary>
    /// Each stat grows by its increment plus (level + increment) × multiplier, using
    /// skillProperties.level as it stands at the call. Example: currentDamage 10, damageIncrement
    /// 2, level 3 and damageMultiplier 0.5 give 10 + 2 + 5 × 0.5 = 14.5. For mana cost only the
    /// multiplied part is truncated to int.
    /// </summary>
    public void LevelUp()
    {
        currentManaCost = currentManaCost + manaCostIncrement + (int)((skillProperties.level + manaCostIncrement) * manaCostMultiplier);
        currentDamage = currentDamage + damageIncrement + ((skillProperties.level + damageIncrement) * damageMultiplier);
        currentDebuffDuration = currentDebuffDuration + debuffDurationIncrement + ((skillProperties.level + debuffDurationIncrement) * debuffDurationMultiplier);
        currentMinionSlowMs = currentMinionSlowMs + minionSlowMsIncrement + ((skillProperties.level + minionSlowMsIncrement) * minionSlowMsMultiplier);
        // Duration grows only for non-moving modes, which are the only ones that use it.
        if(!isMoving) currentDuration = currentDuration + durationIncrement + ((skillProperties.level + durationIncrement) * durationMultiplier);
        if(isRandom)
        {
            // Adds one blast on each level that is a multiple of blastIncrementEveryXLevel, so
            // that value must not be zero. With 3, levels 3, 6 and 9 each add a blast.
            if(skillProperties.level % blastIncrementEveryXLevel == 0)
            {
                currentNumberOfBlast++;
            }
        }
    }

    public void CastShakeCamera()
    {
        PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
    }

    void OnTriggerEnter(Collider collider)
    {
        if(!isBossSkill)
        {
            if(isMoving)
            {
                if (collider.CompareTag("Boss"))
                {
                    stopMoving = true;
                    myCollider.enabled = false;
                    // Damage is the truncated skill damage plus the truncated extra skill damage,
                    // and the number TakeDamage returns is passed on to
                    // PlayerStat.instance.ReduceHP.
                    PlayerStat.instance.ReduceHP((int)collider.GetComponent<BossBehaviour>().TakeDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
                    if(MinionSpawner.singleton.isTutorial) BattleTutorialManager.singleton.ShowSkill2();
                    foreach (ParticleSystem p in allDespawnParticles) p.Play();
                    foreach (ParticleSystem p in projectileParticles) p.Stop();
                    foreach(ParticleSystem p in hitBossDespawnParticles) p.Play();
                    PlayerStat.instance.ShakeCamera(impactShakeDuration, impactShakeAmount);
                    StartCoroutine(DelayDeactivation(1));
                }
                else if (collider.CompareTag("Enemy"))
                {
                    // During the tutorial a moving player projectile ignores Enemy hits and keeps
                    // flying.
                    if (MinionSpawner.singleton.isTutorial) return;
                    stopMoving = true;
                    myCollider.enabled = false;
                    PlayerStat.instance.ReduceHP((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
                    foreach (ParticleSystem p in allDespawnParticles) p.Play();
                    foreach (ParticleSystem p in projectileParticles) p.Stop();
                    foreach(ParticleSystem p in hitMinionDespawnParticles) p.Play();
                    PlayerStat.instance.ShakeCamera(impactShakeDuration, impactShakeAmount);
                    StartCoroutine(DelayDeactivation(1));
                }
                else if (collider.CompareTag("OutOfMap"))
                {
                    stopMoving = true;
                    myCollider.enabled = false;
                    foreach (ParticleSystem p in allDespawnParticles) p.Play();
                    foreach(ParticleSystem p in projectileParticles) p.Stop();
                    StartCoroutine(DelayDeactivation(1));
                }
            }
            else
            {
                // Non-moving areas do not stop on a hit. They damage each boss or enemy that
                // enters while the collider is on, and deal no damage when currentDamage is zero
                // or less.
                if (collider.CompareTag("Boss") && currentDamage > 0)
                {
                    PlayerStat.instance.ReduceHP((int)collider.GetComponent<BossBehaviour>().TakeDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
                }
                if (collider.CompareTag("Enemy"))
                {
                    if (currentDamage > 0) PlayerStat.instance.ReduceHP((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)currentDamage + (int)PlayerStat.instance.GetExtraSkillDmg()));
                    // The slow uses currentMinionSlowMs and lasts currentDebuffDuration; it is
                    // applied even when the skill deals no damage.
                    if (currentMinionSlowMs > 0) collider.GetComponent<MinionBehaviour>().SlowMsStart(currentMinionSlowMs, currentDebuffDuration);
                }
            }
        }
        else
        {
            if(isMoving)
            {
                if (collider.CompareTag("Player"))
                {
                    stopMoving = true;
                    myCollider.enabled = false;
                    // The boss side adds the damage before truncating: 14.5 plus 2.7 extra gives
                    // 17, where the player side gives 14 + 2 = 16. The value ReduceHP returns goes
                    // to ownerOfSkill.TakeDamage.
                    ownerOfSkill.TakeDamage((int)PlayerStat.instance.ReduceHP(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
                    foreach (ParticleSystem p in allDespawnParticles) p.Play();
                    foreach (ParticleSystem p in projectileParticles) p.Stop();
                    foreach (ParticleSystem p in hitBossDespawnParticles) p.Play();
                    StartCoroutine(DelayDeactivation(1));
                }
                else if (collider.CompareTag("Troop"))
                {
                    stopMoving = true;
                    myCollider.enabled = false;
                    ownerOfSkill.TakeDamage((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
                    foreach (ParticleSystem p in allDespawnParticles) p.Play();
                    foreach (ParticleSystem p in projectileParticles) p.Stop();
                    foreach (ParticleSystem p in hitMinionDespawnParticles) p.Play();
                    StartCoroutine(DelayDeactivation(1));
                }
                else if (collider.CompareTag("OutOfMap"))
                {
                    stopMoving = true;
                    myCollider.enabled = false;
                    foreach (ParticleSystem p in allDespawnParticles) p.Play();
                    foreach (ParticleSystem p in projectileParticles) p.Stop();
                    StartCoroutine(DelayDeactivation(1));
                }
            }
            else
            {
                if(collider.CompareTag("Player") && currentDamage > 0)
                {
                    ownerOfSkill.TakeDamage((int)PlayerStat.instance.ReduceHP(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
                }
                if (collider.CompareTag("Troop"))
                {
                    if (currentDamage > 0) ownerOfSkill.TakeDamage((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(true, (int)(currentDamage + ownerOfSkill.GetExtraSkillDamage())));
                    if (currentMinionSlowMs > 0) collider.GetComponent<MinionBehaviour>().SlowMsStart(currentMinionSlowMs, currentDebuffDuration);
                }
            }
        }
    }

    /// <summary>
    /// Turns the collider off at once so no hits land during the delay, then resets position and
    /// rotation and deactivates the object until its next spawn.
    /// </summary>
    IEnumerator DelayDeactivation(float _delay)
    {
        myCollider.enabled = false;
        yield return new WaitForSeconds(_delay);
        transform.position = startPos;
        transform.eulerAngles = Vector3.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns 1 if the next level is a multiple of blastIncrementEveryXLevel and 0 otherwise; with
    /// 3 at level 2 it returns 1. Unlike LevelUp it runs for every mode, so the divisor must not be
    /// zero here either.
    /// </summary>
    public int GetNextBlastNumber()
    {
        int _add = 0;
        if ((skillProperties.level + 1) % blastIncrementEveryXLevel == 0)
        {
            _add = 1;
        }
        return _add;
    }

    /// <summary>
    /// Previews the mana cost increase for level + 1 with the LevelUp formula; the multiplied part
    /// is truncated to int.
    /// </summary>
    public int GetNextManacostIncre()
    {
        return manaCostIncrement + (int)((skillProperties.level + 1 + manaCostIncrement) * manaCostMultiplier);
    }

    /// <summary>
    /// Unlike LevelUp, this truncates the multiplied part to int: level 2, increment 2 and
    /// multiplier 0.5 give 2 + (int)(5 × 0.5) = 4.
    /// </summary>
    public int GetNextDmgIncre()
    {
        return damageIncrement + (int)((skillProperties.level + 1 + damageIncrement) * damageMultiplier);
    }

    /// <summary>
    /// The float previews for duration, slow and debuff duration use LevelUp's formula at level +
    /// 1, without truncation.
    /// </summary>
    public float GetNextDurationIncre()
    {
        return durationIncrement + ((skillProperties.level + 1 + durationIncrement) * durationMultiplier);
    }

    public float GetNextSlow()
    {
        return minionSlowMsIncrement + ((skillProperties.level + 1 + minionSlowMsIncrement) * minionSlowMsMultiplier);
    }

    public float GetNextDebuffDurationIncre()
    {
        return debuffDurationIncrement + ((skillProperties.level + 1 + debuffDurationIncrement) * debuffDurationMultiplier);
    }
}
