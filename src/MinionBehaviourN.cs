/*
 * Runs one battle minion, ally or enemy by its tag, from summon to death, and reuses the object by
 * deactivating it rather than destroying it. The setup methods fill base stats and the trait.
 * Start derives trait values and a projectile pool once, and each OnEnable resets per-life state.
 * Update prunes dead enemies from the trigger-fed in-range list, then runs the moving or attacking
 * behaviour; both burn lifetime and tick trait timers. Hits land through delayed projectile or
 * melee calls, and incoming damage passes invulnerability, evasion, block and shield before it
 * reaches health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Implements IBattleObject, the same interface this class uses to check and hit its own targets,
/// so other code can call IsDead and the Damaged overloads on a minion like any other target.
/// </summary>
public class MinionBehaviourN : MonoBehaviour, IBattleObject
{
    /// <summary>
    /// Update switches on this value, and only moving and attacking do per-frame work. The state is
    /// moved on by Spawned, its delayed SpawnStartMove, SetNearestEnemy, MoveResumeNavMesh and the
    /// two death methods.
    /// </summary>
    enum MinionState
    {
        spawning,       // Run the spawning animation.
        justSpawned,    // Spawning cooldown before start moving.
        moving,         // Moving towards enemy summoner.
        attacking,      // Attacking the targeted enemy.
        dead            // Dead. Just waiting to disappear.
    }

    [Header("-- Setup Minion Properties --")]
    [SerializeField] private MinionHealthBarN myHealthBar = null;
    /// <summary>
    /// Base stats come from the inspector or are overwritten by a setup method. OnEnable copies
    /// them into the current* fields, which battle effects change, so these stay the reference for
    /// every percentage-based change.
    /// </summary>
    [SerializeField] private float maxHealth = 0;
    [SerializeField] private float manaCost = 0;
    [SerializeField] private float damage = 0;
    /// <summary>
    /// This is the distance within which AttackingBehaviour stops and attacks. Start also derives
    /// the detection trigger radius (+2) and the agent stopping distance (-1.5) from it, and
    /// Multishot uses it to pick extra targets.
    /// </summary>
    [SerializeField] private float attackRange = 0;
    [SerializeField] private float lifeTime = 0;
    /// <summary>
    /// Used as the seconds between attacks, since attackTimer must reach it. Speed-ups in this
    /// class lower it, and slows stretch the wait by filling attackTimer more slowly.
    /// </summary>
    [SerializeField] private float attackSpeed = 0;
    [SerializeField] private float movementSpeed = 0;

    /// <summary>
    /// Starts at spawning for the first life. OnEnable leaves it unchanged, so a reused minion
    /// stays in dead until Spawned sets justSpawned.
    /// </summary>
    private MinionState currentState = MinionState.spawning;
    /// <summary>
    /// Radius for the attack range trigger, two units past attackRange, so enemies are listed
    /// before they are close enough to hit.
    /// </summary>
    private float enemyDetectRange = 0;
    private float currentDamage = 0;
    private float currentHealth = 0;
    private float currentLifetime = 0;
    private float currentAttackSpeed = 0;
    /// <summary>
    /// Seconds gathered toward the next attack. OnEnable fills it to currentAttackSpeed, so the
    /// first in-range frame attacks at once; the attack branch then resets it to 0.
    /// </summary>
    private float attackTimer = 0;
    /// <summary>
    /// True between an attack animation starting and its delayed hit. AttackingBehaviour stops
    /// filling attackTimer while it is set, and SpawnProjectile, MeleeAttack and both death methods
    /// clear it.
    /// </summary>
    private bool attackStopCountdown = false;
    /// <summary>
    /// Guards damage, heals and most status effects after death. Dead or InstaDead sets it, and
    /// OnEnable clears it.
    /// </summary>
    private bool isDead = false;
    private int level = 0;

    [Header("-- Setup Range Attack --")]
    [SerializeField] private bool isRange = false;
    [SerializeField] private Transform projectileSpawnPoint = null;
    [SerializeField] private GameObject projectilePrefab = null;
    /// <summary>
    /// Number of projectiles created in Start; GetInactiveProjectile adds more when every pooled
    /// one is active.
    /// </summary>
    [SerializeField] private int projectilePoolAmount = 0;

    [Header("-- Components --")]
    [SerializeField] private Animator myAnimator = null;
    [SerializeField] private AnimationClip spawnedAnimClip = null;
    [Tooltip("At what point does the animation deal damage / shoot projectile.")]
    [SerializeField] private float attackAnimClipDamageTime = 0;
    [SerializeField] private MinionAttackRangeTrigger myAttackRangeTrigger = null;
    [SerializeField] private NavMeshAgent myNavMeshAgent = null;
    [SerializeField] private NavMeshObstacle myNavMeshObstacle = null;
    [SerializeField] private AudioSource myAudioSource = null;
    [SerializeField] private AudioClip spawnedAudioClip = null;
    [SerializeField] private AudioClip attackAudioClip = null;
    [SerializeField] private AudioClip damagedAudioClip = null;
    [SerializeField] private AudioClip deadAudioClip = null;
    [SerializeField] private Renderer myRenderer = null;
    /// <summary>
    /// Found in Awake. Dead disables it and OnEnable turns it back on.
    /// </summary>
    private CapsuleCollider myBodyCollider = null;
    /// <summary>
    /// Captured in Start from the renderer's material, and restored after slow, haste and hit
    /// tints.
    /// </summary>
    private Color materialInitialColor = Color.white;
    private float spawnedAnimationLength = 0;

    [Header("-- On Dead Objects --")]
    [SerializeField] private GameObject[] disableOnDeadGO = null;
    [SerializeField] private GameObject[] disableOnSmokePuff = null;
    [SerializeField] private GameObject[] activateOnSmokePuff = null;
    [SerializeField] private Transform bodyTransform = null;

    [Header("-- Traits --")]
    [SerializeField] private string myTraitId = null;
    private MinionTraitN myTrait = null;
    /// <summary>
    /// Levels 1 and 2 select their own constants. In every level switch in this class, any other
    /// value, including 0, takes the level 3 branch.
    /// </summary>
    private int myTraitLevel = 0;

    [Header("-- Setup Trait : Healing Aura --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject healAuraGo = null;

    /// <summary>
    /// healAuraMult is handed to the HealingAura component in SetupTraitValue; healAuraTimer counts
    /// toward healAuraInterval in HealAuraCountdown.
    /// </summary>
    private float healAuraMult = 0;
    private float healAuraInterval = 0;
    private float healAuraTimer = 0;

    [Header("-- Setup Trait : Last Hope --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject lastHopeGo = null;

    private float lastHopeMult = 0;

    [Header("-- Setup Trait : Frenzy Aura --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject frenzyAuraGo = null;

    [Header("-- Setup Trait : Chill Aura --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject chillAuraGo = null;

    [Header("-- Setup Trait : Malice Aura --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject maliceAuraGo = null;

    [Header("-- Setup Trait : Penetrate Aura --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject penetrateAuraGo = null;

    [Header("-- Setup Trait : Vitality Aura --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject vitalityAuraGo = null;

    [Header("-- Setup Trait : Invulnerable --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject invulnerableGo = null;

    // Trait Values.
    private float invulAfterAttack = 0;
    /// <summary>
    /// invulDuration is how long isInvul lasts, counted by invulTimer in CooldownTrait.
    /// invulAttackedCount counts health-reducing hits toward invulAfterAttack.
    /// </summary>
    private float invulDuration = 0;
    private float invulAttackedCount = 0;
    private float invulTimer = 0;
    private bool isInvul = false;

    [Header("-- Setup Trait : Mini Bombs/Shockwaves --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject splashPrefab = null;
    [SerializeField] private float splashRadius = 0;

    // Trait Values.
    private float splashDamageMultiplier = 0;
    /// <summary>
    /// Filled lazily by GetSplashObjectFromPool, plus one object created up front for Shockwaves.
    /// An entry is reused once it is inactive.
    /// </summary>
    private List<GameObject> splashObjectPool = new List<GameObject>();

    [Header("-- Setup Trait : Chained Lightning --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject chainPrefab = null;

    // Trait Values.
    private float chainInitialPercentage = 0;
    /// <summary>
    /// The chain values are passed unchanged to each projectile through SetupChain.
    /// </summary>
    private float chainPercentageDecrease = 0;
    private float chainDamageMultiplier = 0;

    [Header("-- Setup Trait : Battlecry --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject battlecryParticle = null;

    // Trait Values.
    private int battlecryAttackCountLeft = 0;

    [Header("-- Setup Trait : Revenge / Suicide --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private ParticleSystem deathEffectParticle = null;
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject revengeSplashAoePrefab = null;
    [SerializeField] private float revengeSplashRadius = 0;

    // Trait Values.
    private float revengeSplashDamageMultiplier = 0;

    [Header("-- Setup Trait : Shielding --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private GameObject shieldPrefab = null;
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private AudioClip shieldHitSound = null;

    [Header("-- Setup Trait : Block --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private Block blockGo = null;
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private AudioClip blockHitSound = null;

    [Header("-- Setup Trait : Sadism --")]
    [Tooltip("Must assign if this minion is supposed to have this trait.")]
    [SerializeField] private ParticleSystem sadismParticle = null;

    // Boss reference.
    private EnemySubBossBehaviour[] subBoss = null;
    /// <summary>
    /// boss and subBoss are found once and cached by SetBossDestination. Dead clears subBoss so the
    /// next life searches again, while boss stays cached.
    /// </summary>
    private GameObject boss = null;

    // Enemy related.
    private List<GameObject> enemiesInAttackRange = new List<GameObject>();
    /// <summary>
    /// enemiesInAttackRange is filled and emptied by the range trigger, pruned of dead entries
    /// every frame and cleared on death. currentEnemyTargeted is the target chosen by
    /// SetNearestEnemy, dropped when it dies or is gone.
    /// </summary>
    private GameObject currentEnemyTargeted = null;

    // Projectile related.
    private List<ProjectileN> projectilePool = new List<ProjectileN>();

    // Trait Values.
    private int extraMinionSpawn = 0;

    /// <summary>
    /// multishotExtraTarget caps the extra projectiles per shot, and each extra deals currentDamage
    /// times multishotDamageMultiplier.
    /// </summary>
    private float multishotDamageMultiplier = 0;
    private int multishotExtraTarget = 0;

    /// <summary>
    /// healTimer counts toward healInterval. Each time it gets there, the minion heals itself by
    /// maxHealth times healMult.
    /// </summary>
    private float healMult = 0;
    private float healInterval = 0;
    private float healTimer = 0;

    /// <summary>
    /// Fraction of maxHealth regained per second while Regeneration is the trait.
    /// </summary>
    private float regenMult = 0;

    /// <summary>
    /// Only the one matching the trait is set. The other stays 0, and both are passed to the killer
    /// damage calls.
    /// </summary>
    private float towerKillerDmgMult = 0;
    private float heroKillerDmgMult = 0;

    private float critDmgMult = 0;
    /// <summary>
    /// Compared with &lt;= against an integer roll from 0 to 99 inclusive, so a value of 20 crits
    /// on 21 of the 100 outcomes.
    /// </summary>
    private int critChance = 0;

    /// <summary>
    /// Compared the same way in Damaged: a roll from 0 to 99 at or below it makes the hit miss.
    /// </summary>
    private float evadeChance = 0;

    /// <summary>
    /// Seconds taken off currentAttackSpeed by each Frenzy attack, down to the minimum interval.
    /// </summary>
    private float frenzySpeedIncrease = 0;

    /// <summary>
    /// Strengths handed to the return soul that the matching trait drops on death.
    /// </summary>
    private float manaReturnMult = 0;
    private float healthReturnMult = 0;

    private float soulReturnManaMult = 0;
    private float soulReturnHealthMult = 0;

    // Conditions.
    // -- DPS --
    private float dpsDamage = 0;
    /// <summary>
    /// dpsDuration holds the number of one-second ticks to run. A value of 0 means no DPS coroutine
    /// is active, and that decides whether Activate_DPS_Instance starts a new one.
    /// </summary>
    private float dpsDuration = 0;
    private float dpsTimer = 0;

    // -- Slow Effect --
    private float slowDuration = 0;
    /// <summary>
    /// slowAmount divides both movement speed and the rate at which attackTimer fills. isSlowed
    /// also blocks the red hit flash, so the blue tint stays.
    /// </summary>
    private float slowAmount = 0;
    private float slowTimer = 0;
    private bool isSlowed = false;

    // -- Haste Effect --
    private float hasteDuration = 0;
    /// <summary>
    /// hasteAmount multiplies the base attack interval, so values below 1 attack faster.
    /// </summary>
    private float hasteAmount = 0;
    private float hasteTimer = 0;
    private bool isHasted = false;

    // -- Amplify Damage Received Effect --
    private float amplifyDuration = 0;
    private float amplifyTimer = 0;
    /// <summary>
    /// Multiplies every hit in Damaged; 1 means no change, and EndAmplifyDamage and OnEnable put it
    /// back to 1.
    /// </summary>
    private float amplifyDmgMultiplier = 1f;

    // -- Stunned Effect --
    private bool isStunned = false;

    /// <summary>
    /// Runs before OnEnable on first activation, which matters because OnEnable enables this
    /// collider. It takes the CapsuleCollider on the first MinionBodyTriggerN found on this object
    /// or its children.
    /// </summary>
    private void Awake()
    {
        myBodyCollider = GetComponentInChildren<MinionBodyTriggerN>().GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Runs once per instance, after the first OnEnable, so everything set here persists across
    /// reuse. SetupTraitValue reads myTrait, so the trait must already be set by a setup method;
    /// trait values are not recomputed later.
    /// </summary>
    private void Start()
    {
        spawnedAnimationLength = spawnedAnimClip.length;
        materialInitialColor = myRenderer.material.color;
        // With attackRange 5 the trigger radius is 7 and the stopping distance set below is 3.5,
        // so the agent halts inside attack range.
        enemyDetectRange = attackRange + 2f;
        myAttackRangeTrigger.SetScale(transform.localScale);
        myAttackRangeTrigger.SetRadius(enemyDetectRange);

        myNavMeshAgent.speed = movementSpeed;
        // Acceleration equal to top speed lets the agent reach full speed in about one second from
        // rest.
        myNavMeshAgent.acceleration = myNavMeshAgent.speed;
        myNavMeshAgent.stoppingDistance = attackRange - 1.5f;

        SetupTraitValue();

        // Setup ranged projectile objects pool.
        for (int i = 0; i < projectilePoolAmount; i++)
        {
            GameObject projectile = Instantiate(projectilePrefab);
            // Each projectile is parented to the minion, so the pool lives and deactivates with
            // it. Any tag other than AllyMinion yields enemy projectiles.
            projectile.transform.SetParent(transform);

            if (CompareTag("AllyMinion"))
                projectile.tag = "AllyProjectile";
            else
                projectile.tag = "EnemyProjectile";

            ProjectileN projectileProperty = projectile.GetComponent<ProjectileN>();
            projectilePool.Add(projectileProperty);
        }
    }

    /// <summary>
    /// Called on every activation, including reuse after DestroyMe, so everything a previous life
    /// changed is reset here. On the first activation it runs before Start.
    /// </summary>
    private void OnEnable()
    {
        // When summon.
        isDead = false;
        // Turned back on here because Dead switches it off.
        myBodyCollider.enabled = true;

        // Setup properties.
        myNavMeshAgent.speed = movementSpeed;
        // Current values restart from the base stats, which discards Sadism, Roulette, aura and
        // tweak changes from the previous life.
        currentDamage = damage;
        currentHealth = maxHealth;
        currentAttackSpeed = attackSpeed;
        currentLifetime = lifeTime;
        attackTimer = currentAttackSpeed;
        myHealthBar.SetFiling(1f);
        myHealthBar.SetLifetimeFiling(1f);
        // Amplify is reset here because Dead's StopAllCoroutines can end EndAmplifyDamage before
        // it restores these.
        amplifyDuration = 0f;
        amplifyDmgMultiplier = 1f;

        // Handles the traits that act per life. Traits missing from this switch do nothing here;
        // their numbers come from SetupTraitValue or the setup methods.
        if (myTrait != null)
        {
            switch (myTrait.name)
            {
                case "Battlecry":
                    {
                        battlecryParticle.SetActive(true);

                        // Restores the number of empowered attacks. Each empowered attack
                        // decrements it, and the particle turns off at zero.
                        if (myTraitLevel == 1)
                            battlecryAttackCountLeft = ConstantsN.BATTLECRY_1_ATKCOUNT;
                        else if (myTraitLevel == 2)
                            battlecryAttackCountLeft = ConstantsN.BATTLECRY_2_ATKCOUNT;
                        else
                            battlecryAttackCountLeft = ConstantsN.BATTLECRY_3_ATKCOUNT;
                    }
                    break;

                case "Roulette":
                    {
                        // Integer roll from 0 to 99; rolls below the level's chance constant win,
                        // so a constant of 45 wins on 45 of the 100 outcomes.
                        if (myTraitLevel == 1)
                        {
                            // 45%.
                            var rand = Random.Range(0, 100);
                            if (rand < ConstantsN.ROULETTE_1_CHANCE)
                            {
                                // A win or a loss scales damage, current health and remaining
                                // lifetime together. Health can then exceed maxHealth until a
                                // clamped heal or regeneration cuts it back.
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, new Color(1, 0.5f, 0), 50, "x2!");
                                currentDamage *= ConstantsN.ROULETTE_SUCCESS_MULT;
                                currentHealth *= ConstantsN.ROULETTE_SUCCESS_MULT;
                                currentLifetime *= ConstantsN.ROULETTE_SUCCESS_MULT;
                            }
                            else
                            {
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.grey, 30, "x0.5..");
                                currentDamage *= ConstantsN.ROULETTE_FAIL_MULT;
                                currentHealth *= ConstantsN.ROULETTE_FAIL_MULT;
                                currentLifetime *= ConstantsN.ROULETTE_FAIL_MULT;
                            }
                        }
                        else if (myTraitLevel == 2)
                        {
                            // 55%.
                            var rand = Random.Range(0, 100);
                            if (rand < ConstantsN.ROULETTE_2_CHANCE)
                            {
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, new Color(1, 0.5f, 0), 50, "x2!");
                                currentDamage *= ConstantsN.ROULETTE_SUCCESS_MULT;
                                currentHealth *= ConstantsN.ROULETTE_SUCCESS_MULT;
                                currentLifetime *= ConstantsN.ROULETTE_SUCCESS_MULT;
                            }
                            else
                            {
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.grey, 30, "x0.5..");
                                currentDamage *= ConstantsN.ROULETTE_FAIL_MULT;
                                currentHealth *= ConstantsN.ROULETTE_FAIL_MULT;
                                currentLifetime *= ConstantsN.ROULETTE_FAIL_MULT;
                            }
                        }
                        else
                        {
                            // 65%.
                            var rand = Random.Range(0, 100);
                            if (rand < ConstantsN.ROULETTE_3_CHANCE)
                            {
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, new Color(1, 0.5f, 0), 50, "x2!");
                                currentDamage *= ConstantsN.ROULETTE_SUCCESS_MULT;
                                currentHealth *= ConstantsN.ROULETTE_SUCCESS_MULT;
                                currentLifetime *= ConstantsN.ROULETTE_SUCCESS_MULT;
                            }
                            else
                            {
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.grey, 30, "x0.5..");
                                currentDamage *= ConstantsN.ROULETTE_FAIL_MULT;
                                currentHealth *= ConstantsN.ROULETTE_FAIL_MULT;
                                currentLifetime *= ConstantsN.ROULETTE_FAIL_MULT;
                            }
                        }
                    }
                    break;

                case "Unstable":
                    {
                        if (myTraitLevel == 1)
                        {
                            // Float Random.Range includes both bounds. A roll of 1.2 turns damage
                            // 10, health 100 and lifetime 30 into 12, 120 and 36, and the text
                            // shows ^ only for rolls above 1.
                            var rand = Random.Range(ConstantsN.UNSTABLE_MIN_MULT, ConstantsN.UNSTABLE_1_MAX_MULT);
                            if (rand > 1)
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, 50, "^");
                            else
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.grey, 30, "v");

                            currentDamage *= rand;
                            currentHealth *= rand;
                            currentLifetime *= rand;
                        }
                        else if (myTraitLevel == 2)
                        {
                            var rand = Random.Range(ConstantsN.UNSTABLE_MIN_MULT, ConstantsN.UNSTABLE_2_MAX_MULT);
                            if (rand > 1)
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, 50, "^");
                            else
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.grey, 30, "v");

                            currentDamage *= rand;
                            currentHealth *= rand;
                            currentLifetime *= rand;
                        }
                        else
                        {
                            var rand = Random.Range(ConstantsN.UNSTABLE_MIN_MULT, ConstantsN.UNSTABLE_3_MAX_MULT);
                            if (rand > 1)
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, 50, "^");
                            else
                                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.grey, 30, "v");

                            currentDamage *= rand;
                            currentHealth *= rand;
                            currentLifetime *= rand;
                        }
                    }
                    break;

                // Adds a Shield component on enable. While any Shield is present, Damaged sends
                // hits to it instead of to health.
                case "Shielding":
                    {
                        var shield = gameObject.AddComponent<Shield>();
                        if (myTraitLevel == 1)
                        {
                            // Shield points are a fraction of maxHealth, and the bar shows them as
                            // that same fraction. With maxHealth 200 and a fraction of 0.3, 60
                            // points fill 0.3 of the bar.
                            shield.Setup(shieldPrefab, 999f, maxHealth * ConstantsN.SHIELDING_1_HP_PERCENTAGE);
                            myHealthBar.SetShieldFiling((maxHealth * ConstantsN.SHIELDING_1_HP_PERCENTAGE) / maxHealth);
                        }
                        else if (myTraitLevel == 2)
                        {
                            shield.Setup(shieldPrefab, 999f, maxHealth * ConstantsN.SHIELDING_2_HP_PERCENTAGE);
                            myHealthBar.SetShieldFiling((maxHealth * ConstantsN.SHIELDING_2_HP_PERCENTAGE) / maxHealth);
                        }
                        else
                        {
                            shield.Setup(shieldPrefab, 999f, maxHealth * ConstantsN.SHIELDING_3_HP_PERCENTAGE);
                            myHealthBar.SetShieldFiling((maxHealth * ConstantsN.SHIELDING_3_HP_PERCENTAGE) / maxHealth);
                        }
                    }
                    break;

                case "Block":
                    {
                        if (myTraitLevel == 1)
                        {
                            // SetupBlock receives the level's constant before the object is
                            // activated, and Damaged absorbs hits while the block object is
                            // active.
                            blockGo.SetupBlock(ConstantsN.BLOCK_1_INSTANCE);
                            blockGo.gameObject.SetActive(true);
                        }
                        else if (myTraitLevel == 2)
                        {
                            blockGo.SetupBlock(ConstantsN.BLOCK_2_INSTANCE);
                            blockGo.gameObject.SetActive(true);
                        }
                        else
                        {
                            blockGo.SetupBlock(ConstantsN.BLOCK_3_INSTANCE);
                            blockGo.gameObject.SetActive(true);
                        }
                    }
                    break;

                case "Frenzy Aura":
                    {
                        // Aura objects configured once in SetupTraitValue are only switched on
                        // here; Dead switches them off.
                        frenzyAuraGo.SetActive(true);
                    }
                    break;

                case "Penetrate Aura":
                    {
                        penetrateAuraGo.SetActive(true);
                    }
                    break;

                case "Vitality Aura":
                    {
                        vitalityAuraGo.SetActive(true);
                    }
                    break;

                case "Chill Aura":
                    {
                        chillAuraGo.SetActive(true);
                    }
                    break;

                case "Malice Aura":
                    {
                        maliceAuraGo.SetActive(true);
                    }
                    break;
            }
        }

        // Activate game objects needed on activation.
        for (int i = 0; i < disableOnDeadGO.Length; i++)
        {
            // Brings back the objects that death disabled, and hides the smoke-puff objects that
            // death showed.
            disableOnDeadGO[i].SetActive(true);
        }
        for (int i = 0; i < disableOnSmokePuff.Length; i++)
        {
            disableOnSmokePuff[i].SetActive(true);
        }
        for (int i = 0; i < activateOnSmokePuff.Length; i++)
        {
            activateOnSmokePuff[i].SetActive(false);
        }
    }

    void Update()
    {
        // Runs before the state behaviours, so they work from a list pruned of enemies already
        // reported dead.
        CheckAndRemoveDeadEnemyInRange();

        // Only moving and attacking do per-frame work. The other states wait for an Invoke or an
        // outside call.
        switch (currentState)
        {
            case MinionState.spawning:
                break;

            case MinionState.justSpawned:
                break;

            case MinionState.moving:
                MovingBehaviour();
                break;

            case MinionState.attacking:
                AttackingBehaviour();
                break;

            case MinionState.dead:
                break;
        }
    }

    #region SPLASH
    /// <summary>
    /// Returns the first inactive pooled splash, or makes and pools a new one. Reused entries keep
    /// whatever properties they last had, so callers set damage and radius again, as MeleeAttack
    /// does.
    /// </summary>
    private GameObject GetSplashObjectFromPool()
    {
        for (int i = 0; i < splashObjectPool.Count; i++)
        {
            if (!splashObjectPool[i].activeInHierarchy)
                return splashObjectPool[i];
        }

        GameObject splash = Instantiate(splashPrefab);
        // Random.Range with equal bounds returns that bound, so a new splash carries currentDamage
        // times splashDamageMultiplier.
        splash.GetComponent<SplashObjectN>().SetProperties(Random.Range(currentDamage, currentDamage) * splashDamageMultiplier, splashRadius);
        splashObjectPool.Add(splash);
        return splash;
    }
    #endregion

    #region COOLDOWN TRAIT EFFECTS
    
    /// <summary>
    /// Counts only while the timer is below the interval, then activates the aura object and
    /// restarts. With healAuraInterval 0 it never counts and never fires.
    /// </summary>
    private void HealAuraCountdown()
    {
        if (healAuraTimer < healAuraInterval)
        {
            // Countdown.
            healAuraTimer += Time.deltaTime;

            if (healAuraTimer >= healAuraInterval)
            {
                HealSurroundingMinion();
                healAuraTimer = 0;
            }
        }
    }

    /// <summary>
    /// Same pattern for a self-heal. With healInterval 5 and healMult 0.1, a 200-health minion
    /// gains 20 every 5 seconds of moving or attacking, capped at maxHealth.
    /// </summary>
    private void HealCountdown()
    {
        if (healTimer < healInterval)
        {
            // Countdown.
            healTimer += Time.deltaTime;

            if (healTimer >= healInterval)
            {
                Heal(healMult);
                healTimer = 0;
            }
        }
    }

    /// <summary>
    /// Activates the healing aura object if it is assigned, otherwise the Last Hope object. Each
    /// holds a HealingAura component that received its multiplier in SetupTraitValue.
    /// </summary>
    private void HealSurroundingMinion()
    {
        if (healAuraGo != null)
            healAuraGo.SetActive(true);
        else if (lastHopeGo != null)
            lastHopeGo.SetActive(true);
    }

    /// <summary>
    /// Per-frame trait timers, called from MovingBehaviour and AttackingBehaviour, so they pause
    /// while spawning, just spawned or dead.
    /// </summary>
    private void CooldownTrait()
    {
        if (myTrait != null)
        {
            switch (myTrait.name)
            {
                case "Healing Aura":
                    {
                        HealAuraCountdown();
                    }
                    break;

                case "Heal":
                    {
                        HealCountdown();
                    }
                    break;

                case "Regeneration":
                    {
                        if (!isDead)
                        {
                            // Only regain if not dead.
                            currentHealth += (maxHealth * regenMult) * Time.deltaTime;
                            if (currentHealth > maxHealth)
                                currentHealth = maxHealth;

                            myHealthBar.SetFiling(currentHealth / maxHealth);
                        }
                    }
                    break;

                case "Invulnerable":
                    {
                        // May trigger on next attack, thus there is no accumulation, just on hit.
                        if (isInvul)
                        {
                            // AddInvulAttack turns isInvul on; this ends it after invulDuration
                            // seconds of moving or attacking frames.
                            invulTimer += Time.deltaTime;
                            if (invulTimer >= invulDuration)
                            {
                                invulTimer = 0;
                                isInvul = false;
                            }
                        }
                    }
                    break;
            }
        }
    }
    #endregion

    #region MOVING STATE
    /// <summary>
    /// Per-frame walk: burns lifetime and ticks traits, then passes 9999 to SetNearestEnemy. Any
    /// listed enemy within 110 degrees ahead therefore qualifies, and finding one switches the
    /// minion to attacking.
    /// </summary>
    private void MovingBehaviour()
    {
        // Countdown lifetime.
        DecreaseLifetime();

        // Effect cooldown.
        CooldownTrait();

        // Object died during the execution of previous function, or is stunned, skip.
        if (currentState == MinionState.dead || isStunned)
            return;

        // Check for ranged enemy.
        SetNearestEnemy(9999);
    }
    
    /// <summary>
    /// The lifetime bar shows the remaining fraction: lifeTime 30 with 12 seconds left shows 0.4.
    /// Reaching zero runs the full Dead sequence.
    /// </summary>
    private void DecreaseLifetime()
    {
        currentLifetime -= Time.deltaTime;
        myHealthBar.SetLifetimeFiling(currentLifetime / lifeTime);

        if (currentLifetime <= 0)
            Dead();
    }

    /// <summary>
    /// Turns the trait and its level into the values used at attack, damage and death time, and
    /// configures aura components. It runs only from Start, once per instance.
    /// </summary>
    private void SetupTraitValue()
    {
        if (myTrait != null)
        {
            switch (myTrait.name)
            {
                case "Mana Return":
                    {
                        if (myTraitLevel == 1)
                            manaReturnMult = ConstantsN.MANARETURN_1_MULT;
                        else if (myTraitLevel == 2)
                            manaReturnMult = ConstantsN.MANARETURN_2_MULT;
                        else
                            manaReturnMult = ConstantsN.MANARETURN_3_MULT;
                    }
                    break;

                case "Health Return":
                    {
                        if (myTraitLevel == 1)
                            healthReturnMult = ConstantsN.HEALTHRETURN_1_MULT;
                        else if (myTraitLevel == 2)
                            healthReturnMult = ConstantsN.HEALTHRETURN_2_MULT;
                        else
                            healthReturnMult = ConstantsN.HEALTHRETURN_3_MULT;
                    }
                    break;

                case "Soul Return":
                    {
                        if (myTraitLevel == 1)
                        {
                            soulReturnManaMult = ConstantsN.SOULRETURN_1_MANAMULT;
                            soulReturnHealthMult = ConstantsN.SOULRETURN_1_HEALTHMULT;
                        }
                        else if (myTraitLevel == 2)
                        {
                            soulReturnManaMult = ConstantsN.SOULRETURN_2_MANAMULT;
                            soulReturnHealthMult = ConstantsN.SOULRETURN_2_HEALTHMULT;
                        }
                        else
                        {
                            soulReturnManaMult = ConstantsN.SOULRETURN_3_MANAMULT;
                            soulReturnHealthMult = ConstantsN.SOULRETURN_3_HEALTHMULT;
                        }
                    }
                    break;

                case "Frenzy Aura":
                    {
                        if (myTraitLevel == 1)
                            frenzyAuraGo.GetComponent<FrenzyAura>().Setup(ConstantsN.FRENZYAURA_1_MULT);
                        else if (myTraitLevel == 2)
                            frenzyAuraGo.GetComponent<FrenzyAura>().Setup(ConstantsN.FRENZYAURA_2_MULT);
                        else
                            frenzyAuraGo.GetComponent<FrenzyAura>().Setup(ConstantsN.FRENZYAURA_3_MULT);
                    }
                    break;

                case "Chill Aura":
                    {
                        if (myTraitLevel == 1)
                            chillAuraGo.GetComponent<ChillAura>().Setup(ConstantsN.CHILLAURA_1_MULT);
                        else if (myTraitLevel == 2)
                            chillAuraGo.GetComponent<ChillAura>().Setup(ConstantsN.CHILLAURA_2_MULT);
                        else
                            chillAuraGo.GetComponent<ChillAura>().Setup(ConstantsN.CHILLAURA_3_MULT);
                    }
                    break;

                case "Malice Aura":
                    {
                        if (myTraitLevel == 1)
                            maliceAuraGo.GetComponent<MaliceAura>().Setup(ConstantsN.MALICEAURA_1_MULT);
                        else if (myTraitLevel == 2)
                            maliceAuraGo.GetComponent<MaliceAura>().Setup(ConstantsN.MALICEAURA_2_MULT);
                        else
                            maliceAuraGo.GetComponent<MaliceAura>().Setup(ConstantsN.MALICEAURA_3_MULT);
                    }
                    break;

                case "Invulnerable":
                    {
                        // Every level uses the same duration; the level only picks how many
                        // health-reducing hits trigger it.
                        invulDuration = ConstantsN.INVULNERABLE_DURATION;
                        if (myTraitLevel == 1)
                            invulAfterAttack = ConstantsN.INVULNERABLE_1_ATKCOUNT;
                        else if (myTraitLevel == 2)
                            invulAfterAttack = ConstantsN.INVULNERABLE_2_ATKCOUNT;
                        else
                            invulAfterAttack = ConstantsN.INVULNERABLE_3_ATKCOUNT;
                    }
                    break;

                case "Penetrate Aura":
                    {
                        if (myTraitLevel == 1)
                            penetrateAuraGo.GetComponent<PenetrateAura>().Setup(ConstantsN.PENETRATEAURA_1_MULT);
                        else if (myTraitLevel == 2)
                            penetrateAuraGo.GetComponent<PenetrateAura>().Setup(ConstantsN.PENETRATEAURA_2_MULT);
                        else
                            penetrateAuraGo.GetComponent<PenetrateAura>().Setup(ConstantsN.PENETRATEAURA_3_MULT);
                    }
                    break;

                case "Vitality Aura":
                    {
                        if (myTraitLevel == 1)
                            vitalityAuraGo.GetComponent<VitalityAura>().Setup(ConstantsN.VITALITYAURA_1_MULT);
                        else if (myTraitLevel == 2)
                            vitalityAuraGo.GetComponent<VitalityAura>().Setup(ConstantsN.VITALITYAURA_2_MULT);
                        else
                            vitalityAuraGo.GetComponent<VitalityAura>().Setup(ConstantsN.VITALITYAURA_3_MULT);
                    }
                    break;

                case "Evasion":
                    {
                        if (myTraitLevel == 1)
                            evadeChance = ConstantsN.EVASION_1_CHANCE;
                        else if (myTraitLevel == 2)
                            evadeChance = ConstantsN.EVASION_2_CHANCE;
                        else
                            evadeChance = ConstantsN.EVASION_3_CHANCE;
                    }
                    break;

                case "Regeneration":
                    {
                        if (myTraitLevel == 1)
                            regenMult = ConstantsN.REGEN_1_MULT;
                        else if (myTraitLevel == 2)
                            regenMult = ConstantsN.REGEN_2_MULT;
                        else
                            regenMult = ConstantsN.REGEN_3_MULT;
                    }
                    break;

                case "Chain Lightning":
                    {
                        if (myTraitLevel == 1)
                        {
                            chainDamageMultiplier = ConstantsN.CHAIN_LIGHTNING_1_DMG_MULT;
                            chainInitialPercentage = ConstantsN.CHAIN_LIGHTNING_1_TRIG_CHANCE;
                            chainPercentageDecrease = ConstantsN.CHAIN_LIGHTNING_1_CHANCE_DROP_PER_BOUNCE;
                        }
                        else if (myTraitLevel == 2)
                        {
                            chainDamageMultiplier = ConstantsN.CHAIN_LIGHTNING_2_DMG_MULT;
                            chainInitialPercentage = ConstantsN.CHAIN_LIGHTNING_2_TRIG_CHANCE;
                            chainPercentageDecrease = ConstantsN.CHAIN_LIGHTNING_2_CHANCE_DROP_PER_BOUNCE;
                        }
                        else
                        {
                            chainDamageMultiplier = ConstantsN.CHAIN_LIGHTNING_3_DMG_MULT;
                            chainInitialPercentage = ConstantsN.CHAIN_LIGHTNING_3_TRIG_CHANCE;
                            chainPercentageDecrease = ConstantsN.CHAIN_LIGHTNING_3_CHANCE_DROP_PER_BOUNCE;
                        }
                    }
                    break;

                case "Troop":
                    {
                        if (myTraitLevel == 1)
                            extraMinionSpawn = ConstantsN.TROOP_1_EXTRA_SPAWN;
                        else if (myTraitLevel == 2)
                            extraMinionSpawn = ConstantsN.TROOP_2_EXTRA_SPAWN;
                        else
                            extraMinionSpawn = ConstantsN.TROOP_3_EXTRA_SPAWN;
                    }
                    break;

                case "Splash":
                    {
                        // Splash and Shockwaves share splashDamageMultiplier. Splash hands it to
                        // projectiles, and Shockwaves uses it for the melee splash.
                        if (myTraitLevel == 1)
                            splashDamageMultiplier = ConstantsN.MINIBOMBS_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            splashDamageMultiplier = ConstantsN.MINIBOMBS_2_DMG_MULT;
                        else
                            splashDamageMultiplier = ConstantsN.MINIBOMBS_3_DMG_MULT;
                    }
                    break;

                case "Shockwaves":
                    {
                        if (myTraitLevel == 1)
                            splashDamageMultiplier = ConstantsN.SHOCKWAVES_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            splashDamageMultiplier = ConstantsN.SHOCKWAVES_2_DMG_MULT;
                        else
                            splashDamageMultiplier = ConstantsN.SHOCKWAVES_3_DMG_MULT;

                        // Adds one splash object to the pool up front; later ones are created on
                        // demand by GetSplashObjectFromPool.
                        GameObject splash = Instantiate(splashPrefab);
                        splashObjectPool.Add(splash);
                    }
                    break;

                case "Multishot":
                    {
                        if (myTraitLevel == 1)
                        {
                            multishotExtraTarget = ConstantsN.MULTISHOT_1_MAX_TARGET;
                            multishotDamageMultiplier = ConstantsN.MULTISHOT_1_DMG_MULT;
                        }
                        else if (myTraitLevel == 2)
                        {
                            multishotExtraTarget = ConstantsN.MULTISHOT_2_MAX_TARGET;
                            multishotDamageMultiplier = ConstantsN.MULTISHOT_2_DMG_MULT;
                        }
                        else
                        {
                            multishotExtraTarget = ConstantsN.MULTISHOT_3_MAX_TARGET;
                            multishotDamageMultiplier = ConstantsN.MULTISHOT_3_DMG_MULT;
                        }
                    }
                    break;

                case "Revenge":
                case "Last Will":
                    {
                        // Tints the death particle red for the traits that end with
                        // CreateRevengeBomb. The multiplier sets that bomb's damage as a multiple
                        // of currentDamage.
                        deathEffectParticle.startColor = Color.red;
                        if (myTraitLevel == 1)
                            revengeSplashDamageMultiplier = ConstantsN.LASTWILL_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            revengeSplashDamageMultiplier = ConstantsN.LASTWILL_2_DMG_MULT;
                        else
                            revengeSplashDamageMultiplier = ConstantsN.LASTWILL_3_DMG_MULT;
                    }
                    break;

                case "Suicider":
                    {
                        deathEffectParticle.startColor = Color.red;
                        if (myTraitLevel == 1)
                            revengeSplashDamageMultiplier = ConstantsN.SUICIDE_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            revengeSplashDamageMultiplier = ConstantsN.SUICIDE_2_DMG_MULT;
                        else
                            revengeSplashDamageMultiplier = ConstantsN.SUICIDE_3_DMG_MULT;
                        // Forces a melee run-in: the agent stops at 3 units and attacking starts
                        // within 4.5, where AttackingBehaviour calls InstaDead, which creates the
                        // bomb.
                        myNavMeshAgent.stoppingDistance = 3;
                        attackRange = 4.5f;
                        isRange = false;
                    }
                    break;

                case "Hero Killer":
                    {
                        if (myTraitLevel == 1)
                            heroKillerDmgMult = ConstantsN.HEROKILLER_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            heroKillerDmgMult = ConstantsN.HEROKILLER_2_DMG_MULT;
                        else
                            heroKillerDmgMult = ConstantsN.HEROKILLER_3_DMG_MULT;
                    }
                    break;

                case "Sieging":
                    {
                        if (myTraitLevel == 1)
                            towerKillerDmgMult = ConstantsN.SIEGING_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            towerKillerDmgMult = ConstantsN.SIEGING_2_DMG_MULT;
                        else
                            towerKillerDmgMult = ConstantsN.SIEGING_3_DMG_MULT;
                    }
                    break;

                case "Healing Aura":
                    {
                        healAuraInterval = ConstantsN.HEALAURA_INTERVAL;
                        // The multiplier is stored here and also handed to the aura object's
                        // HealingAura component, which HealSurroundingMinion activates.
                        if (myTraitLevel == 1)
                            healAuraMult = ConstantsN.HEALAURA_1_HEAL_MULT;
                        else if (myTraitLevel == 2)
                            healAuraMult = ConstantsN.HEALAURA_2_HEAL_MULT;
                        else
                            healAuraMult = ConstantsN.HEALAURA_3_HEAL_MULT;

                        // Pass on values.
                        healAuraGo.GetComponent<HealingAura>().Setup(healAuraMult);
                    }
                    break;

                case "Last Hope":
                    {
                        // Last Hope uses a HealingAura component too, on its own object and with
                        // its own multiplier.
                        if (myTraitLevel == 1)
                            lastHopeMult = ConstantsN.LASTHOPE_1_MULT;
                        else if (myTraitLevel == 2)
                            lastHopeMult = ConstantsN.LASTHOPE_2_MULT;
                        else
                            lastHopeMult = ConstantsN.LASTHOPE_3_MULT;

                        // Pass on values.
                        lastHopeGo.GetComponent<HealingAura>().Setup(lastHopeMult);
                    }
                    break;

                case "Heal":
                    {
                        healInterval = ConstantsN.HEAL_INTERVAL;
                        if (myTraitLevel == 1)
                            healMult = ConstantsN.HEAL_1_MULT;
                        else if (myTraitLevel == 2)
                            healMult = ConstantsN.HEAL_2_MULT;
                        else
                            healMult = ConstantsN.HEAL_3_MULT;
                    }
                    break;

                case "Eagle Eye":
                    {
                        if (myTraitLevel == 1)
                        {
                            critChance = ConstantsN.EAGLE_1_CRITCHANCE;
                            critDmgMult = ConstantsN.EAGLE_1_CRITMULT;
                        }
                        else if (myTraitLevel == 2)
                        {
                            critChance = ConstantsN.EAGLE_2_CRITCHANCE;
                            critDmgMult = ConstantsN.EAGLE_2_CRITMULT;
                        }
                        else
                        {
                            critChance = ConstantsN.EAGLE_3_CRITCHANCE;
                            critDmgMult = ConstantsN.EAGLE_3_CRITMULT;
                        }
                    }
                    break;

                case "Frenzy":
                    {
                        if (myTraitLevel == 1)
                            frenzySpeedIncrease = ConstantsN.FRENZY_1_ATKSPEED;
                        else if (myTraitLevel == 2)
                            frenzySpeedIncrease = ConstantsN.FRENZY_2_ATKSPEED;
                        else
                            frenzySpeedIncrease = ConstantsN.FRENZY_3_ATKSPEED;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Preview setup: copies base stats and the trait from MinionN and applies only the
    /// stat-changing traits. No passive bonuses apply and the mana cost is not reduced.
    /// </summary>
    public void SetupProperties(MinionN _minionData)
    {
        /* This overloaded function is ONLY called when the preview of the minion is instantiated. */

        // This is only used for trait preview, do not calculate extra trait properties (base minion values instead).

        // Setup trait properties.
        myTraitId = _minionData.selectedTraitId;
        // A null trait skips the trait switch below and leaves the base values.
        myTrait = TraitDatabase.instance.GetTrait(myTraitId);
        myTraitLevel = _minionData.GetCurrentTraitLevel();

        // Setup minion properties.
        maxHealth = _minionData.GetCurrentHealth();
        manaCost = _minionData.manaCost;
        damage = _minionData.GetCurrentDamage();
        lifeTime = _minionData.lifeTime;
        attackSpeed = _minionData.attackSpeed;
        movementSpeed = _minionData.movementSpeed;
        isRange = _minionData.isRange;
        attackRange = _minionData.attackRange;

        // Add extra properties based on trait applied.
        if (myTrait != null)
        {
            switch (myTrait.name)
            {
                case "Vitality":
                    {
                        // Vitality adds a fraction of health: 100 health with a multiplier of 0.2
                        // becomes 120.
                        if (myTraitLevel == 1)
                            maxHealth += maxHealth * ConstantsN.VITALITY_1_HEALTH_MULT;
                        else if (myTraitLevel == 2)
                            maxHealth += maxHealth * ConstantsN.VITALITY_2_HEALTH_MULT;
                        else
                            maxHealth += maxHealth * ConstantsN.VITALITY_3_HEALTH_MULT;
                    }
                    break;

                case "Penetrate":
                    {
                        // Level 1 uses its constant; levels 2 and 3 add 30 percent, so damage 10
                        // becomes 13.
                        if (myTraitLevel == 1)
                            damage += damage * ConstantsN.PENETRATE_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            damage += damage * 0.3f;
                        else
                            damage += damage * 0.3f;
                    }
                    break;

                case "Fortified":
                    {
                        // +100% HP, -50% DMG.
                        if (myTraitLevel == 1)
                        {
                            // Fortified and Enraged multiply rather than add, applied to the
                            // level-scaled values read from MinionN.
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_1_ATTACK_MULT;
                        }
                        // +100% HP, -40% DMG.
                        else if (myTraitLevel == 2)
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_2_ATTACK_MULT;
                        }
                        // +100% HP, -30% DMG.
                        else
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_3_ATTACK_MULT;
                        }
                    }
                    break;

                case "Enraged":
                    {
                        // -50% HP, +50% DMG.
                        if (myTraitLevel == 1)
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_1_HEALTH_MULT;
                        }
                        // -40% HP, +50% DMG.
                        else if (myTraitLevel == 2)
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_2_HEALTH_MULT;
                        }
                        // -30% HP, +50% DMG.
                        else
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_3_HEALTH_MULT;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Battle setup: works like the preview overload, but folds in passive bonuses for health, mana
    /// cost and attack interval before the trait changes.
    /// </summary>
    public void SetupProperties(MinionN _minionData, PassiveSkillMinion _passiveValues)
    {
        // This is called during the battle preparation. Apply the extra traits properties.

        // Setup trait properties.
        myTraitId = _minionData.selectedTraitId;
        myTrait = TraitDatabase.instance.GetTrait(myTraitId);
        myTraitLevel = _minionData.GetCurrentTraitLevel();

        // Setup minion properties.
        maxHealth = _minionData.GetCurrentHealth();

        // This passive is applied during battle preparation.
        maxHealth += _passiveValues.passiveHealth;

        // The passive acts as a multiplier on the cost, not a subtraction: cost 10 with 0.8 gives
        // 8, and the result never drops below 1.
        manaCost = Mathf.Clamp(_minionData.manaCost * _passiveValues.passiveManaCostReduction, 1, float.MaxValue);
        damage = _minionData.GetCurrentDamage();
        lifeTime = _minionData.lifeTime;

        // This passive is applied during battle preparation.
        attackSpeed = _minionData.attackSpeed - (_minionData.attackSpeed * _passiveValues.passiveSpeed);
        // The passive speed removes a fraction of the interval: 2 seconds with 0.25 gives 1.5. Any
        // interval below ConstantsN.MAX_MINION_ATK_SPEED is raised to it, so that constant is the
        // shortest allowed wait.
        if (attackSpeed < ConstantsN.MAX_MINION_ATK_SPEED)
            attackSpeed = ConstantsN.MAX_MINION_ATK_SPEED;
        movementSpeed = _minionData.movementSpeed;
        isRange = _minionData.isRange;
        attackRange = _minionData.attackRange;

        // Add extra properties based on trait applied.
        if (myTrait != null)
        {
            // Traits apply after the passive health bonus, so they scale it too. Base 100 plus 20
            // passive, with a Vitality multiplier of 0.2, gives 144.
            switch (myTrait.name)
            {
                case "Vitality":
                    {
                        if (myTraitLevel == 1)
                            maxHealth += maxHealth * ConstantsN.VITALITY_1_HEALTH_MULT;
                        else if (myTraitLevel == 2)
                            maxHealth += maxHealth * ConstantsN.VITALITY_2_HEALTH_MULT;
                        else
                            maxHealth += maxHealth * ConstantsN.VITALITY_3_HEALTH_MULT;
                    }
                    break;

                case "Penetrate":
                    {
                        if (myTraitLevel == 1)
                            damage += damage * ConstantsN.PENETRATE_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            damage += damage * 0.3f;
                        else
                            damage += damage * 0.3f;
                    }
                    break;

                case "Fortified":
                    {
                        // +100% HP, -50% DMG.
                        if (myTraitLevel == 1)
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_1_ATTACK_MULT;
                        }
                        // +100% HP, -40% DMG.
                        else if (myTraitLevel == 2)
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_2_ATTACK_MULT;
                        }
                        // +100% HP, -30% DMG.
                        else
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_3_ATTACK_MULT;
                        }
                    }
                    break;

                case "Enraged":
                    {
                        // -50% HP, +50% DMG.
                        if (myTraitLevel == 1)
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_1_HEALTH_MULT;
                        }
                        // -40% HP, +50% DMG.
                        else if (myTraitLevel == 2)
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_2_HEALTH_MULT;
                        }
                        // -30% HP, +50% DMG.
                        else
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_3_HEALTH_MULT;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Enemy setup: the trait id comes from the inspector field rather than MinionN, and trait
    /// level, health and damage use _simulatedLevel. No passives apply.
    /// </summary>
    public void SetupPropertiesEnemyMinion(MinionN _minionData, int _simulatedLevel)
    {
        /* This function is called during enemy minion preparation. The minion when summoned should be the same as players' summoned minion. */

        // Setup trait properties.
        myTrait = TraitDatabase.instance.GetTrait(myTraitId);
        myTraitLevel = _minionData.GetCurrentTraitLevel(_simulatedLevel);

        // Setup minion properties.
        maxHealth = _minionData.GetCurrentHealth(_simulatedLevel);
        manaCost = _minionData.manaCost;
        damage = _minionData.GetCurrentDamage(_simulatedLevel);
        lifeTime = _minionData.lifeTime;
        attackSpeed = _minionData.attackSpeed;
        movementSpeed = _minionData.movementSpeed;
        isRange = _minionData.isRange;
        attackRange = _minionData.attackRange;

        // Add extra properties based on trait applied.
        if (myTrait != null)
        {
            switch (myTrait.name)
            {
                case "Vitality":
                    {
                        if (myTraitLevel == 1)
                            maxHealth += maxHealth * ConstantsN.VITALITY_1_HEALTH_MULT;
                        else if (myTraitLevel == 2)
                            maxHealth += maxHealth * ConstantsN.VITALITY_2_HEALTH_MULT;
                        else
                            maxHealth += maxHealth * ConstantsN.VITALITY_3_HEALTH_MULT;
                    }
                    break;

                case "Penetrate":
                    {
                        if (myTraitLevel == 1)
                            damage += damage * ConstantsN.PENETRATE_1_DMG_MULT;
                        else if (myTraitLevel == 2)
                            damage += damage * 0.3f;
                        else
                            damage += damage * 0.3f;
                    }
                    break;

                case "Fortified":
                    {
                        // +100% HP, -50% DMG.
                        if (myTraitLevel == 1)
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_1_ATTACK_MULT;
                        }
                        // +100% HP, -40% DMG.
                        else if (myTraitLevel == 2)
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_2_ATTACK_MULT;
                        }
                        // +100% HP, -30% DMG.
                        else
                        {
                            maxHealth *= ConstantsN.FORTIFIED_HEALTH_MULT;
                            damage *= ConstantsN.FORTIFIED_3_ATTACK_MULT;
                        }
                    }
                    break;

                case "Enraged":
                    {
                        // -50% HP, +50% DMG.
                        if (myTraitLevel == 1)
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_1_HEALTH_MULT;
                        }
                        // -40% HP, +50% DMG.
                        else if (myTraitLevel == 2)
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_2_HEALTH_MULT;
                        }
                        // -30% HP, +50% DMG.
                        else
                        {
                            damage *= ConstantsN.ENRAGED_DAMAGE_MULT;
                            maxHealth *= ConstantsN.ENRAGED_3_HEALTH_MULT;
                        }
                    }
                    break;
            }
        }
    }
    #endregion

    #region SPAWN STATE
    public void Spawned()
    {
        // Shows the health bar, plays the intro from its start and schedules SpawnStartMove half a
        // second later. Dead cancels that Invoke if death comes first.
        if (myHealthBar != null)
            myHealthBar.gameObject.SetActive(true);

        currentState = MinionState.justSpawned;
        myAnimator.Play("Intro", 0, 0);
        myAudioSource.PlayOneShot(spawnedAudioClip);
        Invoke("SpawnStartMove", 0.5f);
    }

    /// <summary>
    /// Runs half a second after Spawned. It fades to the run animation, turns the agent on toward
    /// the boss or summoner destination, and sets moving so Update starts MovingBehaviour.
    /// </summary>
    private void SpawnStartMove()
    {
        myAnimator.CrossFadeInFixedTime("Run", 0.25f);

        // The agent is enabled before a destination is set, since a disabled NavMeshAgent cannot
        // take one.
        myNavMeshAgent.enabled = true;
        myNavMeshAgent.updatePosition = true;
        SetBossDestination();
        myNavMeshAgent.Resume();
        currentState = MinionState.moving;
    }

    #endregion

    #region MOVING CORO

    /// <summary>
    /// Returns the minion to walking after its target is lost. The obstacle goes off before the
    /// agent comes on, so the two are not enabled together, and the state becomes moving only once
    /// the agent is running again.
    /// </summary>
    private IEnumerator MoveResumeNavMesh()
    {
        // Disable nav mesh obstacle component.
        myNavMeshObstacle.enabled = false;

        // Play the animation.
        myAnimator.CrossFadeInFixedTime("Run", 0.25f);

        // Wait for navmesh obstacle to be disabled.
        yield return new WaitUntil(() => { return !myNavMeshObstacle.enabled; });

        // Enable nav mesh agent component.
        myNavMeshAgent.enabled = true;
        myNavMeshAgent.updatePosition = true;
        SetBossDestination();
        myNavMeshAgent.Resume();

        // Allow state changes.
        currentState = MinionState.moving;
    }

    #endregion

    #region STATUS CHANGING FUNCTIONS

    /// <summary>
    /// Sets remaining lifetime as a fraction of full lifetime, not of what is left: lifeTime 30
    /// with 0.5 leaves 15 seconds and a half-full bar.
    /// </summary>
    public void SetLifetimeTillMultiplier(float _multiplier)
    {
        currentLifetime = lifeTime * _multiplier;
        myHealthBar.SetLifetimeFiling(currentLifetime / lifeTime);
    }

    /// <summary>
    /// Sets damage to a multiple of the base, not of current damage, so calls do not stack: damage
    /// 10 with 1.5 gives 15. Cancelling the pending end first means only the latest call's duration
    /// counts.
    /// </summary>
    public void TweakAttackDamage(float _multiplierOfBase, float _duration)
    {
        currentDamage = damage * _multiplierOfBase;

        // Start the timer for tweaking to end.
        CancelInvoke(nameof(TweakAttackDamageEnded));
        Invoke(nameof(TweakAttackDamageEnded), _duration);
    }
    
    /// <summary>
    /// Returns to base damage, which also drops any other changes made to currentDamage in the
    /// meantime, such as Sadism or aura gains.
    /// </summary>
    private void TweakAttackDamageEnded()
    {
        currentDamage = damage;
    }

    #endregion

    #region MINION AI SYSTEM

    // During Move state.
    private void SetBossDestination()
    {
        // Ally minions head for sub-bosses, then for the Boss-tagged object; any other minion
        // heads to the Summoner-tagged object, looked up on every call. With two living
        // sub-bosses, the minion keeps its own x and y and takes the z of the second, walking
        // straight along z.
        if (CompareTag("AllyMinion"))
        {
            // Get sub bosses only once.
            if (subBoss == null)
                subBoss = FindObjectsOfType<EnemySubBossBehaviour>();

            if (subBoss.Length == 2)
            {
                if (!subBoss[0].IsDead() && !subBoss[1].IsDead())
                    myNavMeshAgent.destination = new Vector3(transform.position.x, transform.position.y, subBoss[1].transform.position.z);
                else if (!subBoss[0].IsDead())
                    myNavMeshAgent.destination = subBoss[0].transform.position;
                else if (!subBoss[1].IsDead())
                    myNavMeshAgent.destination = subBoss[1].transform.position;
                else
                {
                    // The Boss-tagged object is found the first time it is needed and kept for
                    // later calls.
                    if (boss == null)
                        boss = GameObject.FindGameObjectWithTag("Boss");
                    myNavMeshAgent.destination = boss.transform.position;
                }
            }
            else if (subBoss.Length == 1)
            {
                if (!subBoss[0].IsDead())
                    myNavMeshAgent.destination = subBoss[0].transform.position;
                else
                {
                    if (boss == null)
                        boss = GameObject.FindGameObjectWithTag("Boss");
                    myNavMeshAgent.destination = boss.transform.position;
                }
            }
            else
            {
                if (boss == null)
                    boss = GameObject.FindGameObjectWithTag("Boss");
                myNavMeshAgent.destination = boss.transform.position;
            }
        }
        else
            myNavMeshAgent.destination = GameObject.FindGameObjectWithTag("Summoner").transform.position;
    }

    /// <summary>
    /// Takes the first listed enemy within 110 degrees on either side of forward and closer than
    /// _currentEnemyDistance. It stops at that match, so list order decides, not a distance
    /// ranking. A moving minion also aims the agent at the enemy and switches to attacking; an
    /// attacking minion only swaps its target.
    /// </summary>
    private void SetNearestEnemy(float _currentEnemyDistance)
    {
        int newTargetIndex = -1;

        // Find nearest enemy within range in list.
        for (int i = 0; i < enemiesInAttackRange.Count; i++)
        {
            Vector3 pos = enemiesInAttackRange[i].transform.position;
            var diff = pos - transform.position;

            // Attack within 110 degrees of it's sight.
            if (Vector3.Angle(diff, transform.forward) <= 110 && Vector3.Distance(pos, transform.position) < _currentEnemyDistance)
            {
                newTargetIndex = i;
                break;
            }
        }

        // With no match, the state and the target stay unchanged.
        if (newTargetIndex != -1)
        {
            if (currentState == MinionState.moving)
            {
                myNavMeshAgent.destination = enemiesInAttackRange[newTargetIndex].transform.position;
                currentEnemyTargeted = enemiesInAttackRange[newTargetIndex];
                currentState = MinionState.attacking;
            }
            else if (currentState == MinionState.attacking)
                currentEnemyTargeted = enemiesInAttackRange[newTargetIndex];
        }
    }

    /// <summary>
    /// Restarts the chase: the obstacle goes off, then the agent comes back on toward where the
    /// target stands now.
    /// </summary>
    private IEnumerator ChaseEnemyResumeNavMesh()
    {
        // Disable nav mesh obstacle component.
        myNavMeshObstacle.enabled = false;

        // Wait for navmesh obstacle to be disabled.
        yield return new WaitUntil(() => { return !myNavMeshObstacle.enabled; });

        // Enable nav mesh agent component.
        if (!myNavMeshAgent.enabled)
        {
            // Only a disabled agent is re-enabled and re-aimed. This coroutine is started on every
            // frame the chase condition holds, and repeat runs do nothing once the agent is on.
            myNavMeshAgent.enabled = true;
            myNavMeshAgent.updatePosition = true;
            myNavMeshAgent.destination = currentEnemyTargeted.transform.position;
            myNavMeshAgent.Resume();
        }
    }

    /// <summary>
    /// Per-frame fight logic. Invalid targets send the minion back to walking, distant targets are
    /// chased once an attack is ready, and targets in range are faced and hit on the attack timer.
    /// </summary>
    private void AttackingBehaviour()
    {
        // Countdown lifetime.
        DecreaseLifetime();

        // Effect cooldown.
        CooldownTrait();

        // Object died during the execution of previous function, or is stunned, skip.
        if (currentState == MinionState.dead || isStunned)
            return;

        // A target counts only while it exists, implements IBattleObject and is not dead.
        if (currentEnemyTargeted != null && currentEnemyTargeted.GetComponent<IBattleObject>() != null && !currentEnemyTargeted.GetComponent<IBattleObject>().IsDead())
        {
            float distBetween = Vector3.Distance(transform.position, currentEnemyTargeted.transform.position);
            // Out of range, the timer keeps filling. Once an attack is ready, the chase coroutine
            // is started and the minion may switch to another listed enemy nearer than this one.
            if (distBetween > attackRange)
            {
                // Keep chasing.
                // Able to attack but enemy is not within range.
                if (attackTimer >= currentAttackSpeed)
                {
                    StartCoroutine(nameof(ChaseEnemyResumeNavMesh));
                    SetNearestEnemy(distBetween);
                }
                else
                    attackTimer += Time.deltaTime;
            }
            else
            {
                // In range, the chase coroutine is stopped by name and the agent is swapped for
                // the obstacle. The minion then stands still and other agents path around it.
                StopCoroutine(nameof(MoveResumeNavMesh));
                StopCoroutine(nameof(ChaseEnemyResumeNavMesh));

                // Disable nav mesh agent component.
                if (myNavMeshAgent.enabled)
                {
                    myNavMeshAgent.velocity = Vector3.zero;
                    myNavMeshAgent.Stop();
                    myNavMeshAgent.updatePosition = false;
                    myNavMeshAgent.enabled = false;
                }

                // Enable nav mesh obstacle component.
                if (!myNavMeshObstacle.enabled)
                    myNavMeshObstacle.enabled = true;

                // A Suicider dies on reaching attack range instead of attacking, and InstaDead
                // creates its bomb.
                if (myTrait != null && myTrait.name == "Suicider")
                {
                    InstaDead();
                    return;
                }

                // Faces the target, then keeps only the yaw, so the minion stays upright when the
                // target stands higher or lower.
                transform.LookAt(currentEnemyTargeted.transform.position);
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

                // Attacking enemy.
                // Enemy is within range.
                if (attackTimer < currentAttackSpeed)
                {
                    // The timer fills only when no hit is pending. While slowed, each frame adds
                    // deltaTime divided by slowAmount.
                    if (!attackStopCountdown)
                    {
                        var time = Time.deltaTime;

                        // Cut speed.
                        if (isSlowed)
                            time /= slowAmount;

                        // With slowAmount 2 and a 1.5-second interval, the wait before the next
                        // attack becomes 3 seconds.
                        attackTimer += time;
                    }
                }
                else
                {
                    // The attack is ready: restart the timer, start the animation, and land the
                    // hit attackAnimClipDamageTime later. The timer stays frozen until the hit, so
                    // a 1.5-second interval and a 0.4-second hit delay put 1.9 seconds between
                    // attacks.
                    attackTimer = 0;

                    if (isRange)
                    {
                        // Frenzy shortens the interval by frenzySpeedIncrease on each attack, down
                        // to the minimum.
                        if (myTrait != null && myTrait.name == "Frenzy")
                            IncreaseAttackSpeedByTime(frenzySpeedIncrease);

                        myAnimator.Play("Attack", 0, 0);

                        // Freezes attackTimer until SpawnProjectile or MeleeAttack runs. Dead and
                        // InstaDead cancel those Invokes and clear the flag.
                        attackStopCountdown = true;
                        Invoke(nameof(SpawnProjectile), attackAnimClipDamageTime);
                    }
                    else
                    {
                        if (myTrait != null && myTrait.name == "Frenzy")
                            IncreaseAttackSpeedByTime(frenzySpeedIncrease);

                        myAnimator.Play("Attack", 0, 0);

                        attackStopCountdown = true;
                        Invoke(nameof(MeleeAttack), attackAnimClipDamageTime);
                    }
                }
            }
        }
        else
        {
            // No valid target: clear it, let the attack timer finish, then restart walking through
            // MoveResumeNavMesh, which sets the state back to moving.
            if (currentEnemyTargeted != null)
                currentEnemyTargeted = null;

            if (attackTimer < currentAttackSpeed)
                attackTimer += Time.deltaTime;
            else
                StartCoroutine(MoveResumeNavMesh());
        }
    }
    #endregion

    #region ENEMY RELATED

    /// <summary>
    /// Returns the first inactive pooled projectile, or a new one parented and tagged as in Start
    /// and added to the pool.
    /// </summary>
    private ProjectileN GetInactiveProjectile()
    {
        // Get inactive projectile.
        for (int i = 0; i < projectilePool.Count; i++)
        {
            if (!projectilePool[i].gameObject.activeInHierarchy)
                return projectilePool[i];
        }

        // No left in pool...add to pool. //
        GameObject projectile = Instantiate(projectilePrefab);
        projectile.transform.SetParent(transform);

        if (CompareTag("AllyMinion"))
            projectile.tag = "AllyProjectile";
        else
            projectile.tag = "EnemyProjectile";

        ProjectileN projectileProperty = projectile.GetComponent<ProjectileN>();
        projectilePool.Add(projectileProperty);
        return projectileProperty;
    }

    /// <summary>
    /// Delayed ranged hit. The flag clears first, so attackTimer resumes even when the target is
    /// gone, and the sound plays either way. The trait switch chooses how the projectile is set up,
    /// and the projectile is activated at the end.
    /// </summary>
    private void SpawnProjectile()
    {
        // So another projectile run will not be triggered while waiting.
        attackStopCountdown = false;

        // Play the clip.
        myAudioSource.PlayOneShot(attackAudioClip, 0.2f);

        // Make sure target is there, possibly died or timer run out.
        if (currentEnemyTargeted != null)
        {
            // The projectile is placed at the spawn point before setup, and activated only after
            // the trait switch has configured it.
            ProjectileN p = GetInactiveProjectile();

            // Position the projectile.
            p.transform.position = projectileSpawnPoint.transform.position;

            // Setup projectile with specific abilities.
            if (myTrait != null)
            {
                switch (myTrait.name)
                {
                    case "Eagle Eye":
                        // Determine crit.
                        int isCrit;
                        // Rolls 0 to 99 inclusive against critChance with <=. A crit multiplies
                        // damage by critDmgMult and flags the projectile.
                        var rand = Random.Range(0, 100);
                        if (rand <= critChance)
                            isCrit = 1;
                        else
                            isCrit = 0;

                        if (isCrit == 1)
                        {
                            // Crit attack.
                            p.SetIsCrit(true);
                            p.Setup(currentEnemyTargeted.transform, currentDamage * critDmgMult, false);
                        }
                        else
                        {
                            // Normal attack.
                            p.SetIsCrit(false);
                            p.Setup(currentEnemyTargeted.transform, currentDamage, false);
                        }
                        break;

                    // Battlecry's empowered shots are flagged as crits but carry unchanged
                    // currentDamage, and the particle switches off when the count reaches zero.
                    case "Battlecry":
                        if (battlecryAttackCountLeft > 0)
                        {
                            p.SetIsCrit(true);
                            p.Setup(currentEnemyTargeted.transform, currentDamage, false);

                            battlecryAttackCountLeft--;
                            if (battlecryAttackCountLeft == 0)
                                battlecryParticle.SetActive(false);
                        }
                        else
                        {
                            p.SetIsCrit(false);
                            p.Setup(currentEnemyTargeted.transform, currentDamage, false);
                        }
                        break;

                    case "Splash":
                        // Splash projectiles receive the base damage together with the splash
                        // multiplier, radius and prefab.
                        p.SetupSplash(currentEnemyTargeted.transform, currentDamage, splashDamageMultiplier, splashRadius, splashPrefab);
                        break;

                    case "Chain Lightning":
                        p.SetupChain(currentEnemyTargeted.transform, currentDamage, chainDamageMultiplier, chainInitialPercentage, chainPercentageDecrease, chainPrefab);
                        break;

                    // Both killer traits go through SetupKiller with both multipliers; the one
                    // that does not match the trait is 0.
                    case "Hero Killer":
                    case "Sieging":
                        p.SetupKiller(currentEnemyTargeted.transform, currentDamage, heroKillerDmgMult, towerKillerDmgMult);
                        break;

                    // The main projectile fires at full damage. Up to multishotExtraTarget other
                    // listed enemies within attackRange then each get a reduced-damage projectile:
                    // with a cap of 2 and five others in range, two extras fly. Listed enemies
                    // outside attackRange are passed over.
                    case "Multishot":
                        {
                            p.Setup(currentEnemyTargeted.transform, currentDamage, false);
                            p.gameObject.SetActive(true);
                            int activatedCount = 0;
                            for (int i = 0; i < enemiesInAttackRange.Count; i++)
                            {
                                if (enemiesInAttackRange[i] != currentEnemyTargeted)
                                {
                                    Vector3 pos = enemiesInAttackRange[i].transform.position;
                                    if(Vector3.Distance(pos, transform.position) <= attackRange)
                                    {
                                        ProjectileN p2 = GetInactiveProjectile();
                                        p2.transform.position = projectileSpawnPoint.transform.position;
                                        p2.Setup(enemiesInAttackRange[i].transform, currentDamage * multishotDamageMultiplier, false);
                                        p2.gameObject.SetActive(true);

                                        activatedCount++;
                                    }

                                    // The cap check runs after each non-target entry, whether that
                                    // entry was in range or not.
                                    if (activatedCount == multishotExtraTarget)
                                        break;
                                }
                            }
                        }
                        break;

                    default:
                        p.Setup(currentEnemyTargeted.transform, currentDamage, false);
                        break;
                }
            }
            else
                p.Setup(currentEnemyTargeted.transform, currentDamage, false);

            // Activate for blast off.
            p.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lowers the attack interval by a fixed amount: 2 seconds with 0.1 becomes 1.9 after one
    /// attack. It is clamped at the minimum interval, and Slowed, the slow and haste endings and
    /// OnEnable reset it.
    /// </summary>
    private void IncreaseAttackSpeedByTime(float _increaseRate)
    {
        currentAttackSpeed -= _increaseRate;
        if (currentAttackSpeed < ConstantsN.MAX_MINION_ATK_SPEED)
            currentAttackSpeed = ConstantsN.MAX_MINION_ATK_SPEED;
    }

    /// <summary>
    /// Delayed melee hit, applied only if the target still exists and is alive when the animation
    /// reaches its hit time.
    /// </summary>
    private void MeleeAttack()
    {
        attackStopCountdown = false;
        myAudioSource.PlayOneShot(attackAudioClip, 0.4f);

        if (currentEnemyTargeted != null)
        {
            IBattleObject enemyBehaviour = currentEnemyTargeted.GetComponent<IBattleObject>();

            if (enemyBehaviour != null && !enemyBehaviour.IsDead())
            {
                if (myTrait != null)
                {
                    switch (myTrait.name)
                    {
                        // Same crit roll as SpawnProjectile; crits reach the target through the
                        // two-argument Damaged with the crit flag set.
                        case "Eagle Eye":
                            // Determine crit.
                            int isCrit;
                            var rand = Random.Range(0, 100);
                            if (rand <= critChance)
                                isCrit = 1;
                            else
                                isCrit = 0;

                            if (isCrit == 1)
                                enemyBehaviour.Damaged(currentDamage * critDmgMult, true);
                            else
                                enemyBehaviour.Damaged(currentDamage);
                            break;

                        case "Battlecry":
                            if (battlecryAttackCountLeft > 0)
                            {
                                enemyBehaviour.Damaged(currentDamage, true);

                                battlecryAttackCountLeft--;
                                if (battlecryAttackCountLeft == 0)
                                    battlecryParticle.SetActive(false);
                            }
                            else
                                enemyBehaviour.Damaged(currentDamage);
                            break;

                        // The killer traits call the three-argument overload. This class's own
                        // version of that overload does nothing.
                        case "Sieging":
                        case "Hero Killer":
                            enemyBehaviour.Damaged(currentDamage, heroKillerDmgMult, towerKillerDmgMult);
                            break;

                        // SplashHitN is added to the primary target before the splash is placed on
                        // it. The splash is re-armed with current damage because pooled entries
                        // keep their old values.
                        case "Shockwaves":
                            // Melee attack (normal attack).
                            enemyBehaviour.Damaged(currentDamage);

                            // Apply splash damage.
                            currentEnemyTargeted.gameObject.AddComponent<SplashHitN>();

                            // Fetch from pool and set.
                            GameObject splash = GetSplashObjectFromPool();
                            splash.GetComponent<SplashObjectN>().SetProperties(currentDamage * splashDamageMultiplier, splashRadius);
                            splash.transform.position = currentEnemyTargeted.transform.position;
                            splash.SetActive(true);
                            break;

                        default:
                            enemyBehaviour.Damaged(currentDamage);
                            break;
                    }
                }
                else
                    enemyBehaviour.Damaged(currentDamage);
            }
        }
    }

    #endregion

    #region INCREASE / DECREASE PROPERTIES

    /// <summary>
    /// These helpers change current values by a fraction of the base stat, so equal increases and
    /// decreases cancel exactly: damage 10 with 0.2 adds or removes 2. Health is not clamped here.
    /// </summary>
    public void IncreaseHealthByMultiplier(float _mult)
    {
        currentHealth += maxHealth * _mult;
        myHealthBar.SetFiling(currentHealth / maxHealth);
    }

    public void DecreaseHealthByMultiplier(float _mult)
    {
        currentHealth -= maxHealth * _mult;
        myHealthBar.SetFiling(currentHealth / maxHealth);
    }

    public void IncreaseDamageByMultiplier(float _mult)
    {
        currentDamage += damage * _mult;
    }

    public void DecreaseDamageByMultiplier(float _mult)
    {
        currentDamage -= damage * _mult;
    }

    /// <summary>
    /// Attack speed is an interval here, so increasing speed subtracts and decreasing speed adds.
    /// These two apply no minimum clamp.
    /// </summary>
    public void IncreaseAttackSpeedByMultiplier(float _mult)
    {
        currentAttackSpeed -= attackSpeed * _mult;
    }

    public void DecreaseAttackSpeedByMultiplier(float _mult)
    {
        currentAttackSpeed += attackSpeed * _mult;
    }

    #endregion

    #region FUNCTIONS TRIGGERED BY ATTACK RANGE TRIGGERS
    /// <summary>
    /// Called by the range trigger. Entries are not de-duplicated, and Remove takes out only the
    /// first match.
    /// </summary>
    public void AddEnemyIntoAttackRange(GameObject _enemy)
    {
        enemiesInAttackRange.Add(_enemy);
    }

    public void RemoveEnemyFromAttackRange(GameObject _enemy)
    {
        enemiesInAttackRange.Remove(_enemy);
    }
    #endregion

    // ------------------------- //

    #region ADD TO TRAIT EFFECTS DURING ATTACK / DAMAGED
    private void AddInvulAttack()
    {
        // Counts the hits that reached health and left the minion alive. When the count reaches
        // invulAfterAttack, invulnerability starts, invulnerableGo is shown and the count
        // restarts.
        if (myTrait != null && myTrait.name == "Invulnerable")
        {
            invulAttackedCount++;
            if (invulAttackedCount == invulAfterAttack)
            {
                isInvul = true;
                invulAttackedCount = 0;
                invulnerableGo.SetActive(true);
            }
        }
    }
    #endregion

    #region REMOVE DEAD ENEMY (CYCLIC FUNCTIONS DEPEND ON THIS)
    /// <summary>
    /// Drops entries whose IBattleObject reports dead, and with Sadism grows the minion for each
    /// one. Entries without an IBattleObject stay in the list.
    /// </summary>
    private void CheckAndRemoveDeadEnemyInRange()
    {
        // Empty list when one died in the midst.
        for (int i = 0; i < enemiesInAttackRange.Count; i++)
        {
            IBattleObject b = enemiesInAttackRange[i].GetComponent<IBattleObject>();
            if (b != null)
            {
                if (b.IsDead())
                {
                    // Sadism adds a fraction of each base stat. With 0.1, maxHealth 100, damage 10
                    // and lifeTime 30 give +10 health, +1 damage and +3 seconds. Health is not
                    // clamped to maxHealth.
                    if (myTrait != null && myTrait.name == "Sadism")
                    {
                        float mult = 0;
                        if (myTraitLevel == 1)
                            mult = ConstantsN.SADISM_1_MULT;
                        else if (myTraitLevel == 2)
                            mult = ConstantsN.SADISM_2_MULT;
                        else
                            mult = ConstantsN.SADISM_3_MULT;

                        // Increase.
                        currentHealth += maxHealth * mult;
                        currentDamage += damage * mult;
                        currentLifetime += lifeTime * mult;

                        // vfx.
                        sadismParticle.Emit(1);
                    }
                    
                    enemiesInAttackRange.RemoveAt(i);
                }
            }
        }
    }
    #endregion

    #region ON HIT
    /// <summary>
    /// The checks run in order, and the first that applies ends the hit: dead, invulnerable,
    /// evaded, blocked, shielded. Otherwise health drops by the damage times amplifyDmgMultiplier.
    /// </summary>
    public void Damaged(float _damage)
    {
        if (!isDead)
        {
            if (isInvul)
            {
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, "INVUL!");                
                return;
            }

            if (myTrait != null && myTrait.name == "Evasion")
            {
                // Rolls 0 to 99; a roll at or below evadeChance makes the hit miss.
                var rand = Random.Range(0, 100);
                if (rand <= evadeChance)
                {
                    DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, "MISS!");
                    return;
                }
            }

            if (blockGo != null && blockGo.gameObject.activeSelf)
            {
                blockGo.BlockDamage();
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, "BLOCK!");
                return;
            }

            // Any Shield component, such as the one Shielding adds, takes the whole hit.
            Shield shield = GetComponent<Shield>();

            if (shield == null)
            {
                currentHealth -= _damage * amplifyDmgMultiplier;
                myHealthBar.SetFiling(currentHealth / maxHealth);
                // The shown number is truncated, so 12.7 damage shows as 12.
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

                // A survivor flashes red, plays the hurt sound and counts the hit toward
                // Invulnerable; at zero or below, the full Dead sequence runs.
                if (currentHealth > 0)
                {
                    StopCoroutine(BodyFlashRedCorou());
                    StartCoroutine(BodyFlashRedCorou());

                    myAudioSource.PlayOneShot(damagedAudioClip, 0.4f);
                    AddInvulAttack();
                }
                else
                    Dead();
            }
            else
            {
                // Has shield.
                shield.Damaged(_damage * amplifyDmgMultiplier);
                // Shield hits only update the shield bar. In this branch they never flash, never
                // count toward Invulnerable and never kill.
                myHealthBar.SetShieldFiling(shield.GetHealth() / maxHealth);
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, ((int)(_damage * amplifyDmgMultiplier)).ToString());

                myAudioSource.PlayOneShot(shieldHitSound, 0.4f);
            }
        }
    }

    /// <summary>
    /// Same pipeline as Damaged(float); only the damage text differs, orange and larger for crits.
    /// </summary>
    public void Damaged(float _damage, bool _isCrit)
    {
        if (!isDead)
        {
            if (isInvul)
            {
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, "INVUL!");
                return;
            }

            if (myTrait != null && myTrait.name == "Evasion")
            {
                var rand = Random.Range(0, 100);
                if (rand <= evadeChance)
                {
                    DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, "MISS!");
                    return;
                }
            }

            if (blockGo != null && blockGo.gameObject.activeSelf)
            {
                blockGo.BlockDamage();
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, "BLOCK!");
                return;
            }

            Shield shield = GetComponent<Shield>();

            if (shield == null)
            {
                currentHealth -= _damage * amplifyDmgMultiplier;
                myHealthBar.SetFiling(currentHealth / maxHealth);

                // If received crit at minion, colour orange.
                Color col = _isCrit ? new Color(1, 0.5f, 0, 1) : Color.red;
                int size = _isCrit ? 40 : 30;
                DamageTextPoolN.instance.SpawnDamageText(transform.position, col, size, ((int)(_damage * amplifyDmgMultiplier)).ToString());

                if (currentHealth > 0)
                {
                    StopCoroutine(BodyFlashRedCorou());
                    StartCoroutine(BodyFlashRedCorou());

                    myAudioSource.PlayOneShot(damagedAudioClip, 0.4f);
                    AddInvulAttack();
                }
                else
                    Dead();
            }
            else
            {
                // Has shield.
                shield.Damaged(_damage * amplifyDmgMultiplier);
                myHealthBar.SetShieldFiling(shield.GetHealth() / maxHealth);
                DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.white, ((int)(_damage * amplifyDmgMultiplier)).ToString());

                myAudioSource.PlayOneShot(shieldHitSound, 0.4f);
            }
        }
    }

    public void Damaged(float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        // No effect for minions.
    }
    #endregion

    #region STATUS EFFECTS

    /// <summary>
    /// Starts one coroutine for damage over time. A new application while one runs only replaces
    /// the damage and tick count and restarts the counting.
    /// </summary>
    public void Activate_DPS_Instance(float _dps, float _duration)
    {
        if (isDead)
            return;

        if (dpsDuration == 0)
        {
            dpsTimer = 0;
            dpsDamage = _dps;
            dpsDuration = _duration;
            StartCoroutine(DPS_Corou());
        }
        else
        {
            // Overwrite timer.
            dpsTimer = 0;
            dpsDamage = _dps;
            dpsDuration = _duration;
        }
    }

    /// <summary>
    /// One hit of dpsDamage per second goes through Damaged, so invulnerability, evasion, block and
    /// shields apply to each tick. A duration of 2.5 gives ticks at 1, 2 and 3 seconds, since the
    /// loop checks before each wait.
    /// </summary>
    private IEnumerator DPS_Corou()
    {
        while (dpsTimer < dpsDuration)
        {
            yield return new WaitForSeconds(1);
            Damaged(dpsDamage);
            dpsTimer++;
        }

        dpsDuration = 0;
    }

    /// <summary>
    /// The first slow tints the minion blue and starts EndSlow; a repeat slow restarts the timer
    /// and takes the new amount and duration. Both paths reset currentAttackSpeed to base, which
    /// undoes Frenzy and aura changes.
    /// </summary>
    public void Slowed(float _slowAmount, float _slowDuration)
    {
        if (isDead)
            return;

        if (!isSlowed)
        {
            isSlowed = true;
            slowTimer = 0;
            StopCoroutine(BodyFlashRedCorou());

            // A slow replaces an active haste. The flag is cleared and EndHaste stopped here, and the
            // haste's values are overwritten just below.
            if (isHasted)
            {
                isHasted = false;
                StopCoroutine(nameof(EndHaste));
            }

            // slowAmount divides the speed: movementSpeed 4 with 2 walks at 2.
            myNavMeshAgent.speed = movementSpeed / _slowAmount;
            currentAttackSpeed = attackSpeed;
            myRenderer.material.color = Color.blue;
            slowAmount = _slowAmount;
            slowDuration = _slowDuration;
            StartCoroutine(nameof(EndSlow));
        }
        else
        {
            // Overwrite timer.
            slowTimer = 0;
            myNavMeshAgent.speed = movementSpeed / _slowAmount;
            currentAttackSpeed = attackSpeed;
            slowAmount = _slowAmount;
            slowDuration = _slowDuration;
        }
    }

    /// <summary>
    /// Counts in real frame time and stops early on death. A re-applied slow resets slowTimer,
    /// which extends this same loop. On exit, movement speed, attack interval and tint all return
    /// to base values.
    /// </summary>
    private IEnumerator EndSlow()
    {
        while (slowTimer <= slowDuration)
        {
            slowTimer += Time.deltaTime;

            if (isDead)
                break;

            yield return null;
        }

        isSlowed = false;
        myNavMeshAgent.speed = movementSpeed;
        // Restoring the base interval here also discards Frenzy and aura changes to
        // currentAttackSpeed.
        currentAttackSpeed = attackSpeed;
        myRenderer.material.color = materialInitialColor;
    }

    /// <summary>
    /// Haste clears the slow flag, stops EndSlow, tints the minion yellow and sets the attack
    /// interval to base times hasteAmount: 2 seconds with 0.5 becomes 1. Movement speed is not
    /// changed here; EndHaste later sets it to base.
    /// </summary>
    public void Hasted(float _hasteAmount, float _hasteDuration)
    {
        if (isDead)
            return;

        if (!isHasted)
        {
            isHasted = true;

            StopCoroutine(BodyFlashRedCorou());
            isSlowed = false;
            myRenderer.material.color = Color.yellow;

            StopCoroutine(nameof(EndSlow));

            hasteTimer = 0;
            hasteAmount = _hasteAmount;
            hasteDuration = _hasteDuration;
            currentAttackSpeed = attackSpeed * hasteAmount;
            StartCoroutine(nameof(EndHaste));
        }
        else
        {
            // Overwrite timer.
            hasteTimer = 0;
            hasteAmount = _hasteAmount;
            hasteDuration = _hasteDuration;
            currentAttackSpeed = attackSpeed * hasteAmount;
        }
    }

    /// <summary>
    /// Counts hasteTimer in frame time until it passes hasteDuration or the minion dies, then
    /// restores base speed, interval and tint. Because Hasted restarts hasteTimer, a repeat haste
    /// extends this same loop.
    /// </summary>
    private IEnumerator EndHaste()
    {
        while (hasteTimer <= hasteDuration)
        {
            hasteTimer += Time.deltaTime;

            if (isDead)
                break;

            yield return null;
        }

        isHasted = false;
        myNavMeshAgent.speed = movementSpeed;
        currentAttackSpeed = attackSpeed;
        myRenderer.material.color = materialInitialColor;
    }

    /// <summary>
    /// The first application sets the multiplier and starts EndAmplifyDamage. A repeat restarts the
    /// timer and takes the new duration, but keeps the current multiplier.
    /// </summary>
    public void AmplifyDamageReceived(float _multiplier, float _duration)
    {
        if (isDead)
            return;

        if (amplifyDuration == 0)
        {
            amplifyTimer = 0;
            amplifyDuration = _duration;
            amplifyDmgMultiplier = _multiplier;

            StartCoroutine(EndAmplifyDamage());
        }
        else
        {
            // Overwrite timer.
            amplifyTimer = 0;
            amplifyDuration = _duration;
        }
    }

    /// <summary>
    /// Ends the amplify after amplifyDuration seconds or on death. It returns the multiplier to 1
    /// and the duration to 0, so the next application starts fresh.
    /// </summary>
    private IEnumerator EndAmplifyDamage()
    {
        while (amplifyTimer < amplifyDuration)
        {
            amplifyTimer += Time.deltaTime;

            if (isDead)
                break;

            yield return null;
        }

        amplifyDuration = 0f;
        amplifyDmgMultiplier = 1f;
    }

    /// <summary>
    /// A stun halts the agent and skips moving and attacking; its lifetime and trait timers run on.
    /// </summary>
    public void Stunned(float _stunDuration)
    {
        // Stop is called only when the agent is enabled; a minion standing in attack range already
        // has its agent off.
        isStunned = true;
        if (myNavMeshAgent.enabled)
            myNavMeshAgent.Stop();
        Invoke(nameof(EndStun), _stunDuration);
    }

    /// <summary>
    /// Clears the stun, and resumes the agent if it is enabled.
    /// </summary>
    private void EndStun()
    {
        isStunned = false;
        if (myNavMeshAgent.enabled)
            myNavMeshAgent.Resume();
    }

    /// <summary>
    /// Skipped while slowed, so the blue tint stays. Otherwise the body turns red for 0.1 seconds,
    /// then back to the starting colour.
    /// </summary>
    private IEnumerator BodyFlashRedCorou()
    {
        if (isSlowed)
            yield break;

        myRenderer.material.color = Color.red;
        yield return new WaitForSeconds(0.1f);
        myRenderer.material.color = materialInitialColor;
    }

    #endregion

    /// <summary>
    /// Quick removal, used here by Suicider: no death animation or sound, no souls and no kill
    /// counting. Navigation stops, the battle managers are told, pending hits are cancelled, the
    /// smoke-puff objects appear at once, and the object deactivates after 1.01 seconds.
    /// </summary>
    public void InstaDead()
    {
        currentState = MinionState.dead;
        enemiesInAttackRange.Clear();

        // Disable nav mesh agent component.
        if (myNavMeshAgent.enabled)
        {
            myNavMeshAgent.ResetPath();
            myNavMeshAgent.Stop();
            myNavMeshAgent.enabled = false;
            myNavMeshAgent.updatePosition = false;
        }

        // Disable nav mesh obstacle component.
        if (myNavMeshObstacle.enabled)
            myNavMeshObstacle.enabled = false;

        // Enemy minions are removed from TouchHandlerN's list. Ally minions are removed from the
        // arena opponent if one exists, otherwise from the boss behaviour.
        if (CompareTag("EnemyMinion"))
            TouchHandlerN.instance.RemoveDeadEnemy(transform);
        else
        {
            if (ArenaEnemyBehaviour.instance != null)
                ArenaEnemyBehaviour.instance.RemoveDeadEnemy(transform);
            else
            {
                EnemyBossBehaviour.instance.RemoveDeadEnemy(transform);
            }
        }

        // Cancels a hit still waiting on the attack animation, so a dead minion deals no further
        // damage.
        CancelInvoke(nameof(SpawnProjectile));
        CancelInvoke(nameof(MeleeAttack));
        attackStopCountdown = false;
        isDead = true;

        if (blockGo != null && blockGo.gameObject.activeSelf)
            blockGo.gameObject.SetActive(false);

        // Hitting any shield for 99999 ends it along with the minion.
        Shield shield = GetComponent<Shield>();
        if (shield != null)
            shield.Damaged(99999f);

        for (int i = 0; i < disableOnDeadGO.Length; i++)
        {
            disableOnDeadGO[i].SetActive(false);
        }

        for (int i = 0; i < activateOnSmokePuff.Length; i++)
        {
            activateOnSmokePuff[i].transform.localPosition = bodyTransform.localPosition;
            activateOnSmokePuff[i].SetActive(true);
        }

        for (int i = 0; i < disableOnSmokePuff.Length; i++)
        {
            disableOnSmokePuff[i].SetActive(false);
        }

        if (myTrait != null && myTrait.name == "Suicider")
            CreateRevengeBomb();

        Invoke("DestroyMe", 1.01f);
    }

    /// <summary>
    /// Full death sequence: stops timers and coroutines, removes navigation, reports the death,
    /// plays the death animation and runs the death traits. One second later,
    /// PlaySmokePuffAndDisappear shows the puff and schedules deactivation.
    /// </summary>
    private void Dead()
    {
        // Cancels the delayed start of walking in case the minion dies during its intro.
        CancelInvoke(nameof(SpawnStartMove));
        // Ends every coroutine on this component, including the DPS, slow, haste, amplify and
        // hit-flash ones.
        StopAllCoroutines();
        currentState = MinionState.dead;

        // To stop future coroutine accumulation.
        myBodyCollider.enabled = false;
        // Clears any slow, haste or hit tint that the stopped coroutines would otherwise have
        // restored.
        myRenderer.material.color = materialInitialColor;

        enemiesInAttackRange.Clear();
        // Forces a fresh sub-boss search on the next life.
        subBoss = null;

        // Disable nav mesh agent component.
        if (myNavMeshAgent.enabled)
        {
            myNavMeshAgent.ResetPath();
            myNavMeshAgent.Stop();
            myNavMeshAgent.enabled = false;
            myNavMeshAgent.updatePosition = false;
        }

        // Disable nav mesh obstacle component.
        if (myNavMeshObstacle.enabled)
            myNavMeshObstacle.enabled = false;

        // An enemy minion's death advances the first active quest's counter, adds an event kill
        // when the boss behaviour flags an event, and removes the minion from TouchHandlerN's
        // list.
        if (CompareTag("EnemyMinion"))
        {
            // Increment enemy kill by 1 when enemy minion died.
            if(SaveDataManagerN.instance.saveData.activeQuestSaveDatas.Count > 0) SaveDataManagerN.instance.saveData.activeQuestSaveDatas[0].currentCount++;

            // killAmount only track when is a event; the addkill is on christmas kill gameobject
            if(EnemyBossBehaviour.instance != null && EnemyBossBehaviour.instance.isEvent){
                ChristmasEventData.instance.killAmount++;
                GameObject.FindGameObjectWithTag("ChristmasKill").GetComponent<ChristmasKill>().AddKill();
            }

            // Remove from [enemiesInCurrentBattlefield] in TouchHandlerN.
            TouchHandlerN.instance.RemoveDeadEnemy(transform);

            // Only if there is any support being selected, then only spawn soul.
            if (!string.IsNullOrEmpty(SaveDataManagerN.instance.saveData.support1Chosen) || !string.IsNullOrEmpty(SaveDataManagerN.instance.saveData.support2Chosen))
            {
                // Spawn yellow soul.
                // This soul orb can only be dropped in battle levels (NOT ARENAS).
                if (ArenaEnemyBehaviour.instance == null)
                {
                    // A yellow soul drops only when at least one support is chosen and no arena is
                    // running.
                    ReturnSoul soul = ReturnSoulPool.instance.GetReturnSoulFromPool();
                    soul.SetupSupport(Color.yellow, 1f);
                    soul.transform.position = transform.position;
                    soul.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Send to respective CLASS object.
            if (ArenaEnemyBehaviour.instance != null)
                ArenaEnemyBehaviour.instance.RemoveDeadEnemy(transform);
            else
            {
                EnemyBossBehaviour.instance.RemoveDeadEnemy(transform);
            }
        }
        
        // This will cancel any pending attack animations.
        CancelInvoke(nameof(SpawnProjectile));
        CancelInvoke(nameof(MeleeAttack));
        attackStopCountdown = false;
        isDead = true;
        // OnEnable does not reset isInvul, so it is cleared here, and the next life starts without
        // invulnerability.
        isInvul = false;

        // This will cancel any pending slows.
        if (isSlowed)
        {
            // Undoes an active slow's speed and tint, since StopAllCoroutines above ended EndSlow
            // before it could.
            isSlowed = false;
            myNavMeshAgent.speed = movementSpeed;
            myRenderer.material.color = materialInitialColor;
        }

        // Play dead animation.
        myAnimator.Play("Dead", 0, 0);
        myAudioSource.PlayOneShot(deadAudioClip, 0.4f);

        if (blockGo != null && blockGo.gameObject.activeSelf)
            blockGo.gameObject.SetActive(false);

        // Check if shield is there.
        Shield shield = GetComponent<Shield>();
        if (shield != null)
            shield.Damaged(99999f);

        // If inside, disable components to prevent enemies from detecting.
        for (int i = 0; i < disableOnDeadGO.Length; i++)
        {
            disableOnDeadGO[i].SetActive(false);
        }

        // Check for deathrattle traits / travelling traits.
        if (myTrait != null)
        {
            // Death traits: Last Hope heals now and again at the smoke puff, aura objects switch
            // off, and the return traits drop a pooled soul carrying their strengths.
            switch (myTrait.name)
            {
                // Travel.
                case "Last Hope":
                    HealSurroundingMinion();
                    break;

                case "Frenzy Aura":
                    frenzyAuraGo.SetActive(false);
                    break;

                case "Chill Aura":
                    chillAuraGo.SetActive(false);
                    break;

                case "Malice Aura":
                    maliceAuraGo.SetActive(false);
                    break;

                case "Penetrate Aura":
                    penetrateAuraGo.SetActive(false);
                    break;

                case "Vitality Aura":
                    vitalityAuraGo.SetActive(false);
                    break;

                // Others.
                case "Mana Return":
                    // Mana Return's soul carries only mana, Health Return's only health, and Soul
                    // Return's both.
                    ReturnSoul manaSoul = ReturnSoulPool.instance.GetReturnSoulFromPool();
                    manaSoul.Setup(Color.blue, false, manaReturnMult, 0);
                    manaSoul.transform.position = transform.position;
                    manaSoul.gameObject.SetActive(true);
                    break;

                case "Health Return":
                    ReturnSoul healthSoul = ReturnSoulPool.instance.GetReturnSoulFromPool();
                    healthSoul.Setup(Color.red, false, 0, healthReturnMult);
                    healthSoul.transform.position = transform.position;
                    healthSoul.gameObject.SetActive(true);
                    break;

                case "Soul Return":
                    ReturnSoul doubleSoul = ReturnSoulPool.instance.GetReturnSoulFromPool();
                    doubleSoul.Setup(Color.magenta, false, soulReturnManaMult, soulReturnHealthMult);
                    doubleSoul.transform.position = transform.position;
                    doubleSoul.gameObject.SetActive(true);
                    break;
            }
        }

        Invoke("PlaySmokePuffAndDisappear", 1f);
    }

    /// <summary>
    /// Shows the smoke-puff objects at the body's local position, hides the rest, then schedules
    /// deactivation one second later. Revenge and Last Will first create their bomb at one second
    /// and deactivate 0.01 seconds after that.
    /// </summary>
    private void PlaySmokePuffAndDisappear()
    {
        for (int i = 0; i < activateOnSmokePuff.Length; i++)
        {
            // Some objects use specific transform or else become an entirely different scale.
            activateOnSmokePuff[i].transform.localPosition = bodyTransform.localPosition;

            // This specified game objects play their death effects one by one (there is an offset).
            activateOnSmokePuff[i].SetActive(true);
        }

        for (int i = 0; i < disableOnSmokePuff.Length; i++)
        {
            disableOnSmokePuff[i].SetActive(false);
        }

        if (myTrait != null)
        {
            switch (myTrait.name)
            {
                case "Revenge":
                case "Last Will":
                    Invoke("CreateRevengeBomb", 1f);
                    Invoke("DestroyMe", 1.01f);
                    break;

                // Last Hope heals again here, a second after the heal done in Dead.
                case "Last Hope":
                    HealSurroundingMinion();
                    Invoke("DestroyMe", 1f);
                    break;

                default:
                    Invoke("DestroyMe", 1f);
                    break;
            }
        }
        else
            Invoke("DestroyMe", 1f);
    }

    /// <summary>
    /// Creates a new, unpooled splash, tagged like this minion's projectiles and placed at the
    /// minion. Random.Range with equal bounds returns currentDamage, so the bomb deals
    /// currentDamage at creation time times revengeSplashDamageMultiplier.
    /// </summary>
    private void CreateRevengeBomb()
    {
        GameObject revengeSplash = Instantiate(revengeSplashAoePrefab);
        revengeSplash.GetComponent<SplashObjectN>().SetProperties(Random.Range(currentDamage, currentDamage) * revengeSplashDamageMultiplier, revengeSplashRadius);

        if (CompareTag("AllyMinion"))
            revengeSplash.tag = "AllyProjectile";
        else
            revengeSplash.tag = "EnemyProjectile";

        revengeSplash.transform.position = transform.position;
        revengeSplash.SetActive(true);
    }

    /// <summary>
    /// Deactivation keeps the object for reuse, and OnEnable restores its per-life state when it is
    /// enabled again.
    /// </summary>
    private void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    #region FUNCTIONS RELATED TO OTHER COMPONENTS

    public Renderer GetMyRenderer()
    {
        return myRenderer;
    }

    /// <summary>
    /// Number of extra copies from the Troop trait level; it stays 0 for other traits.
    /// </summary>
    public int TroopCount()
    {
        return extraMinionSpawn;
    }

    public bool IsDead()
    {
        return isDead;
    }

    /// <summary>
    /// Adds a fraction of maxHealth and caps the result at maxHealth. The text shows the full
    /// amount before capping, so a heal of 10 at 95 of 100 shows +10 but adds 5.
    /// </summary>
    public void Heal(float _healMult)
    {
        if (!isDead)
        {
            currentHealth += maxHealth * _healMult;
            DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, "+" + ((int)(maxHealth * _healMult)).ToString());

            if (currentHealth > maxHealth)
            {
                currentHealth = maxHealth;
            }
            myHealthBar.SetFiling(currentHealth / maxHealth);
        }
    }

    public float GetManaCost()
    {
        return manaCost;
    }

    #endregion
}
