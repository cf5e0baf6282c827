/*
 * Drives one pooled minion on either side of a battle: it walks toward the opposing boss (or the
 * player, for enemies), detects and chases opposing minions, attacks them in melee or with pooled
 * projectiles, and despawns when its HP or lifetime runs out. The expected order is Initialize
 * once after creation, then one of the Spawn overloads each time the minion is taken from the
 * pool, which calls StartBehaviour and ResetStats. Update then runs a four-state machine held in
 * state, and DetectEnemy, FindNewEnemy, OnTriggerEnter and the attack coroutine move it between
 * states. Damage comes in through the ReceiveDamage overloads, and Despawn deactivates the object
 * and unregisters it from MinionPoolManager and MinionSpawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MinionBehaviour : MonoBehaviour
{
    /// <summary>
    /// The four behaviours Update switches between; GoToBoss is the default after StartBehaviour
    /// when no opposing minion is seen.
    /// </summary>
    public enum MinionStateMachine
    {
        GoToBoss,
        AttackBoss,
        ChaseMinion,
        AttackMinion
    }
    /// <summary>
    /// maxHP and currentHP are set by Initialize and again by ResetStats on every spawn; enemies
    /// scale maxHP by hpMultiplier there.
    /// </summary>
    public float maxHP { get; set; }
    public float currentHP { get; set; }
    public float damage { get; set; }
    /// <summary>
    /// totalLifeTime is the full lifetime; remainingLifeTime counts down in Update while
    /// checkLifeTime is true, and the minion despawns (exploding first if it is a suicider) when it
    /// reaches 0.
    /// </summary>
    public float totalLifeTime { get; set; }
    public float remainingLifeTime { get; set; }
    public float attackSpeed { get; set; }
    public float moveMentSpeed { get; set; }
    /// <summary>
    /// False before StartBehaviour and after Despawn or lifetime expiry; Update, ReceiveDamage and
    /// IEnAttack do nothing for a minion that is not alive.
    /// </summary>
    public bool alive { get; set; }
    public bool targetingBoss { get; set; }
    public bool attackingEnemy { get; set; }
    public bool attackingBoss { get; set; }
    public bool enemyFound { get; set; }
    /// <summary>
    /// Incoming-damage multiplier applied only when above zero, so 0 or a negative value means full
    /// damage.
    /// </summary>
    public float reduceDamage { get; set; }
    /// <summary>
    /// The opposing minion being chased or attacked; cleared when it dies or in Despawn.
    /// </summary>
    public MinionBehaviour targetBehaviour { get; set; }

    /// <summary>
    /// Destination for GoToBoss and the aim point for ranged boss attacks; for enemies
    /// StartBehaviour overwrites it with the player position.
    /// </summary>
    public Vector3 bossPosition { get; set; }
    public delegate void VoidDelagate();
    /// <summary>
    /// Invoked at the very end of Despawn, after the minion is deactivated and unregistered.
    /// </summary>
    public VoidDelagate OnDespawn;
    public MinionStateMachine state { get; set; }
    /// <summary>
    /// Set false by Attack and true by StopAttack, which Despawn calls.
    /// </summary>
    public bool attackFinish { get; set; }
    /// <summary>
    /// Floating HP and lifetime indicator, instantiated lazily from the MinionPoolManager prefabs
    /// the first time any method needs it and reused across spawns.
    /// </summary>
    public MinionInfoIndicator minionInfo { get; set; }

    //################################## SERIALIZE FIELD #####################################

    [SerializeField]
    public bool isFriendly;

    /// <summary>
    /// Friendly minions with this set take their stats from the e_ fields in ResetStats instead of
    /// from the selected summoner.
    /// </summary>
    [SerializeField]
    public bool isSkill;

    /// <summary>
    /// When true, the minion never scans for opposing minions and heads straight for its boss
    /// target.
    /// </summary>
    [SerializeField]
    private bool ignoreMinion;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private NavMeshAgent agent;

    [SerializeField]
    private ParticleSystem despawnEffect;

    [SerializeField]
    private AudioClip spawnSound;

    [SerializeField]
    private AudioClip takeDamageSound;

    [SerializeField]
    private AudioClip attackSound;

    /// <summary>
    /// Index into the summoner's minion array used by Initialize and ResetStats to read this
    /// minion's stats.
    /// </summary>
    [SerializeField]
    private int minionType;

    /// <summary>
    /// Suicide minions explode on reaching a target or on lifetime expiry, dealing damage to every
    /// opposing minion and boss/player collider within explodeRadius, then despawn.
    /// </summary>
    [SerializeField]
    public bool isSuicider;

    [SerializeField]
    private float explodeRadius;

    /// <summary>
    /// Instantiated once on first spawn and repositioned and reactivated in Despawn.
    /// </summary>
    [SerializeField]
    private SelfDisabler suicideDieEffectPrefab;
    [SerializeField]
    private float dieDuration;

    /// <summary>
    /// Ranged minions switch to AttackBoss by distance in Update and shoot pooled projectiles from
    /// shootingPoint; ranged enemies ignore player trigger contact.
    /// </summary>
    [SerializeField]
    public bool isRange;

    [SerializeField]
    private Transform shootingPoint;

    /// <summary>
    /// Base stats for enemy minions, and for friendly skill minions in ResetStats.
    /// </summary>
    [SerializeField]
    private int e_maxHP;

    [SerializeField]
    private int e_damage;

    [SerializeField]
    private float e_totalLifeTime;

    [SerializeField]
    private float e_attackSpeed;

    [SerializeField]
    private float e_movementSpeed;

    /// <summary>
    /// Number of touches it takes to kill an enemy minion: Start divides e_maxHP by this to get
    /// touchDamage.
    /// </summary>
    [SerializeField]
    private int touchEndurance;

    /// <summary>
    /// Total width in degrees of the ray fan used to detect opposing minions.
    /// </summary>
    [SerializeField]
    private float viewAngle = 35f;
    /// <summary>
    /// Rays per degree; also sets the angular step as 1 / viewQuality degrees.
    /// </summary>
    [SerializeField]
    private float viewQuality = 0.25f;
    [SerializeField]
    private float viewRange = 8f;
    [SerializeField]
    private bool showViewArea = true;
    /// <summary>
    /// Distance at which chasing turns into attacking, and the search radius base in FindNewEnemy.
    /// </summary>
    [SerializeField]
    private float attackRange = 1.5f;
    /// <summary>
    /// Delay from the start of an attack to the hit in IEnAttack; Initialize divides it by
    /// attackSpeed for non-tutorial friendly minions and for enemies.
    /// </summary>
    [SerializeField]
    private float damageDelay = 0.5f;

    /// <summary>
    /// The new modifier hides the inherited Component.renderer member so this serialized field is
    /// used instead.
    /// </summary>
    [SerializeField]
    new private Renderer renderer;

    [SerializeField]
    private Color damageColor = Color.red; //temporary flash when being damaged

    [SerializeField]
    private Color slowedColor = Color.blue; //temporary flash when being slowed
    [SerializeField]
    private MinionProjectileBehaviour projectilePrefab;

    /// <summary>
    /// Mana amount handed to the mana star that an enemy drops on despawn.
    /// </summary>
    [SerializeField]
    private int manaDrop;


    //######################################################################################

    public bool checkLifeTime = true;

    private bool navigationStarted;
    /// <summary>
    /// Transforms of distinct opposing minions hit by the current ray sweep; cleared at the start
    /// of every sweep.
    /// </summary>
    private List<Transform> hitPoints = new List<Transform>();
    private Transform target;
    private BossBehaviour bossBehaviour;
    private BossHelper bossFaced;
    /// <summary>
    /// Computed once from viewQuality and viewAngle on the first sweep and kept; 0 means not yet
    /// computed.
    /// </summary>
    private int numberOfRays;
    /// <summary>
    /// Flat HP loss per ReceiveTouchDamage call, fixed in Start for enemies.
    /// </summary>
    private float touchDamage;
    /// <summary>
    /// Enemy stat scales set by the four-argument Spawn; the other overloads reset both to 1.
    /// </summary>
    private float hpMultiplier = 1f;
    private float attackMultiplier = 1f;
    private bool show = true;
    /// <summary>
    /// Body color captured in Initialize and restored after damage flashes, slows and ResetStats.
    /// </summary>
    private Color oriColor;
    private Coroutine attackRoutine;
    private ProjectilePool projectilePool;
    private UIPool mpObjectPool;
    private SelfDisabler suicideDieEffect;
    private ManaStarBehaviour manaStar;
    private SummonerManager summonerManager;
    private SkillCasterNEW skillCaster;
    /// <summary>
    /// Percentages of damage taken that are returned to the attacker by ReceiveDamage and
    /// ReceiveTouchDamage.
    /// </summary>
    private float atkReturnPercentage;
    private float skillReturnPercentage;
    /// <summary>
    /// Zero means not slowed; IEnFlashBodyColor uses that to choose which color to return to.
    /// </summary>
    private float slowedMs; //slow movement speed (flat)

    // Use this for initialization

    void Start()
    {
        // Only enemy minions get touch damage and a mana star; friendly minions keep both at their
        // defaults.
        if(isFriendly == false)
        {
            // Float division, so for example e_maxHP 100 with touchEndurance 4 gives 25 per touch;
            // an endurance of 0 gives infinity rather than an exception.
            touchDamage = e_maxHP / (float)touchEndurance;
            // The mana star is created once per enemy, kept inactive, and activated at the
            // minion's position by Despawn.
            manaStar = Instantiate(PlayerStat.instance.manaStarPrefab);
            manaStar.gameObject.SetActive(false);
            manaStar.manaDrop = manaDrop;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Dead or not-yet-started minions do no work at all, including lifetime countdown.
        if(alive == false)
        {
            return;
        }

        // Keeps the animator's AttackSpeed parameter in step with attackSpeed after buffs, debuffs
        // or stat resets.
        if(animator.GetFloat("AttackSpeed") != attackSpeed)
        {
            animator.SetFloat("AttackSpeed", attackSpeed);
        }

        // While the tutorial pauses minions, movement and attack animation are halted and lifetime
        // does not count down.
        if((MinionSpawner.singleton.isTutorial) && (BattleTutorialManager.singleton.minionPause))
        {
            agent.Stop();

            if (animator.GetBool("Attack"))
            {
                animator.SetBool("Attack", false);
            }

            return;
        }

        // Setting checkLifeTime false freezes the lifetime, so the minion then dies only from
        // damage.
        if (checkLifeTime)
        {
            remainingLifeTime -= Time.deltaTime;
        }

        if (minionInfo != null)
        {
            minionInfo.SetLifeTime((int)remainingLifeTime);
            minionInfo.SetPosition(transform.position);

            // The indicator is forced visible and turns red once 5 or fewer seconds remain.
            if (remainingLifeTime <= 5)
            {
                minionInfo.SetRedColor();
                if (!minionInfo.gameObject.activeInHierarchy)
                {
                    minionInfo.gameObject.SetActive(true);
                }
            }
        }
        
        // Lifetime expiry kills the minion; alive is cleared first so nothing further runs this
        // frame.
        if (remainingLifeTime <= 0)
        {
            alive = false;
            remainingLifeTime = 0;

            if (isSuicider)
            {
                // Friendly minions hit Enemy minions and the Boss; enemy minions hit Troop minions
                // and the Player.
                string enemyTag = (isFriendly) ? "Enemy" : "Troop";
                string bossTag = (isFriendly) ? "Boss" : "Player";

                // Only colliders carrying the opposing minion tag or the boss/player tag are
                // damaged; any other collider in the sphere is skipped.
                Collider[] cols = Physics.OverlapSphere(transform.position, explodeRadius);

                foreach (Collider col in cols)
                {
                    if (col.CompareTag(enemyTag))
                    {
                        // Uses the float overload, which ignores targets already dead, so one
                        // minion hit by two colliders still takes damage only while alive.
                        col.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                    }
                    else if (col.CompareTag(bossTag))
                    {
                        if (isFriendly)
                        {
                            col.GetComponent<BossBehaviour>().TakeDamage((int)damage);
                        }
                        else
                        {
                            // Player damage goes through PlayerStat, followed by a lose check in
                            // case the hit ended the game.
                            PlayerStat.instance.ReduceHP((int)damage);
                            PlayerStat.instance.CheckLose();
                        }
                    }
                }
            }
            // The return skips the state machine, since the object is now inactive.
            Despawn();
            return;
        }

        //STATE MACHINE
        switch (state)
        {
            // Walking toward bossPosition while scanning for opposing minions each frame.
            case MinionStateMachine.GoToBoss:
                
                if (isFriendly)
                {
                    // Friendly minions retarget to the next boss from MinionSpawner when theirs is
                    // missing or dead, and wait a frame before checking range.
                    if ((bossBehaviour == null) || (!bossBehaviour.alive))
                    {
                        bossBehaviour = null;
                        bossPosition = MinionSpawner.singleton.GetNewBossPos();
                        bossBehaviour = MinionSpawner.singleton.GetNewBoss();
                        // SetDestination is only valid on an active agent, so it is skipped while
                        // the object is inactive.
                        if (gameObject.activeInHierarchy)
                        {
                            agent.SetDestination(bossPosition);
                        }
                        break;
                    }
                }

                // Only ranged minions switch to AttackBoss by distance; melee friendly minions get
                // there through the Boss trigger in OnTriggerEnter.
                if ((isRange == true) && (Vector3.Distance(transform.position, bossPosition) <= attackRange))
                {
                    state = MinionStateMachine.AttackBoss;
                    if (alive)
                    {
                        agent.Stop();
                    }

                    // Turning avoidance off stops other agents from pushing an attacking minion
                    // out of position.
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    animator.SetBool("Attack", true);
                    animator.CrossFade("Attack", 0.1f);
                    // The target point is flattened to the minion's own height so the rotation
                    // only turns around the vertical axis.
                    Vector3 targetDirection = (new Vector3(bossPosition.x, transform.position.y, bossPosition.z) - transform.position).normalized;
                    transform.rotation = Quaternion.LookRotation(targetDirection);
                }
                else if (ignoreMinion == false)
                {
                    // May switch state to ChaseMinion and set targetBehaviour if an opposing
                    // minion is in the view fan.
                    DetectEnemy();
                }

                break;
            case MinionStateMachine.AttackBoss:

                // A friendly minion whose boss died leaves the attack and walks to the next boss;
                // enemy minions stay in AttackBoss.
                if (isFriendly)
                {
                    if ((bossBehaviour == null) || (!bossBehaviour.alive))
                    {
                        animator.SetBool("Attack", false);
                        bossBehaviour = null;
                        bossPosition = MinionSpawner.singleton.GetNewBossPos();
                        bossBehaviour = MinionSpawner.singleton.GetNewBoss();
                        state = MinionStateMachine.GoToBoss;
                        animator.CrossFade("run", 0.1f);

                        if (gameObject.activeInHierarchy)
                        {
                            agent.SetDestination(bossPosition);
                            agent.Resume();
                        }
                    }
                }
                break;
            // Follows a living target, re-setting the destination every frame because the target
            // moves.
            case MinionStateMachine.ChaseMinion:
                if ((targetBehaviour != null) && (targetBehaviour.alive))
                {
                    if (gameObject.activeInHierarchy)
                    {
                        agent.SetDestination(targetBehaviour.transform.position);
                    }

                    // Within attackRange the agent stops; normal minions start attacking while
                    // suicide minions explode at once.
                    if (Vector3.Distance(transform.position, targetBehaviour.transform.position) <= attackRange)
                    {
                        agent.Stop();

                        agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

                        if(isSuicider == false)
                        {
                            state = MinionStateMachine.AttackMinion;
                            animator.SetBool("Attack", true);
                            // The target position is flattened to the minion's height so only its
                            // yaw changes.
                            Vector3 targetDirection = (new Vector3(targetBehaviour.transform.position.x, transform.position.y, targetBehaviour.transform.position.z) - transform.position).normalized;
                            transform.rotation = Quaternion.LookRotation(targetDirection);
                            animator.Play("Attack");
                        }
                        else
                        {
                            // Same explosion as lifetime expiry: opposing minions and the opposing
                            // boss or player within explodeRadius are hit.
                            string enemyTag = (isFriendly) ? "Enemy" : "Troop";
                            string bossTag = (isFriendly) ? "Boss" : "Player";

                            Collider[] cols = Physics.OverlapSphere(transform.position, explodeRadius);

                            foreach (Collider col in cols)
                            {
                                if (col.CompareTag(enemyTag))
                                {
                                    col.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                                }
                                else if (col.CompareTag(bossTag))
                                {
                                    if (isFriendly)
                                    {
                                        col.GetComponent<BossBehaviour>().TakeDamage((int)damage);
                                    }
                                    else
                                    {
                                        PlayerStat.instance.ReduceHP((int)damage);
                                        PlayerStat.instance.CheckLose();
                                    }
                                }
                            }

                            Despawn();
                        }
                    }
                }
                else
                {
                    // Target gone or dead: look for another opposing minion nearby, otherwise go
                    // back to the boss.
                    FindNewEnemy();
                }
                break;
            // Stays in melee or ranged attack on targetBehaviour until it dies or moves out of
            // range.
            case MinionStateMachine.AttackMinion:
                // Target lost: stop attacking and resume walking to bossPosition with normal
                // avoidance.
                if ((targetBehaviour == null) || (!targetBehaviour.alive))
                {
                    animator.SetBool("Attack", false);
                    animator.CrossFade("run", 0.1f);
                    state = MinionStateMachine.GoToBoss;
                    targetBehaviour = null;
                    navigationStarted = true;

                    if (gameObject.activeInHierarchy)
                    {
                        agent.SetDestination(bossPosition);
                        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                        agent.Resume();
                    }
                }
                else
                {
                    // Target stepped out of range, so the minion goes back to chasing it.
                    if (Vector3.Distance(transform.position, targetBehaviour.transform.position) > attackRange)
                    {
                        attackingEnemy = false;
                        animator.SetBool("Attack", false);
                        animator.CrossFade("run", 0.1f);
                        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                        agent.SetDestination(targetBehaviour.transform.position);
                        state = MinionStateMachine.ChaseMinion;
                        agent.Resume();
                    }
                    else if (animator.GetBool("Attack") == false)
                    {
                        animator.SetBool("Attack", true);
                    }

                    // Keeps facing the target each frame, flattened to the minion's height.
                    Vector3 targetDirection = (new Vector3(targetBehaviour.transform.position.x, transform.position.y, targetBehaviour.transform.position.z) - transform.position).normalized;
                    transform.rotation = Quaternion.LookRotation(targetDirection);
                }
                break;
        }

    }

    /// <summary>
    /// Handles contact triggers: friendly minions react to the Boss body and the BossAlert area,
    /// enemy melee minions react to the Player.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if (isFriendly)
        {
            if (collider.CompareTag("Boss"))
            {
                // Only the first Boss contact starts the attack; later triggers while already
                // attacking change nothing.
                if(state != MinionStateMachine.AttackBoss)
                {
                    state = MinionStateMachine.AttackBoss;
                    agent.Stop();

                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

                    // Records the boss actually touched so InflictDamage and IEnAttack hit that
                    // boss.
                    bossBehaviour = collider.GetComponent<BossBehaviour>();

                    if(isSuicider == false)
                    {
                        animator.SetBool("Attack", true);
                    }
                    else
                    {
                        // A suicide minion explodes on reaching the boss instead of starting a
                        // normal attack.
                        Collider[] cols = Physics.OverlapSphere(transform.position, explodeRadius);

                        foreach (Collider col in cols)
                        {
                            if (col.CompareTag("Enemy"))
                            {
                                col.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                            }
                            else if (col.CompareTag("Boss"))
                            {
                                col.GetComponent<BossBehaviour>().TakeDamage((int)damage);
                            }
                        }

                        Despawn();
                    }
                }
            }

            // Entering the BossAlert area registers this minion with that boss helper.
            if (collider.CompareTag("BossAlert"))
            {
                bossFaced = collider.GetComponent<BossHelper>();
                bossFaced.AddMinion(this.gameObject);
            }
        }
        else
        {
            // Enemy melee minions start attacking on touching the Player; ranged enemies reach
            // AttackBoss only by distance in Update.
            if ((collider.CompareTag("Player")) && (isRange == false))
            {
                if (isSuicider)
                {
                    Collider[] cols = Physics.OverlapSphere(transform.position, explodeRadius);

                    foreach (Collider col in cols)
                    {
                        if (col.CompareTag("Troop"))
                        {
                            col.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                        }
                        else if (col.CompareTag("Player"))
                        {
                            PlayerStat.instance.ReduceHP((int)damage);
                            PlayerStat.instance.CheckLose();
                        }
                    }

                    Despawn();
                }
                else
                {
                    // Melee enemy minions attack the player from contact; damage is applied in
                    // IEnAttack through PlayerStat.
                    attackingBoss = true;
                    agent.Stop();
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    state = MinionStateMachine.AttackBoss;
                    animator.SetBool("Attack", true);
                }
            }
        }
    }

    /// <summary>
    /// Places the minion, registers it as alive, resets both stat multipliers to 1, prepares its
    /// indicator and starts its behaviour; the object must be active for StartBehaviour's agent
    /// calls.
    /// </summary>
    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        // The suicide death effect is created only once per minion and reused on later spawns.
        if (isSuicider)
        {
            if (suicideDieEffect == null)
            {
                suicideDieEffect = Instantiate(suicideDieEffectPrefab);
                suicideDieEffect.gameObject.SetActive(false);
            }
        }

        transform.position = _position;
        transform.rotation = _rotation;

        // Registered before StartBehaviour so other minions' FindNewEnemy can see it immediately.
        MinionPoolManager.singleton.AddAliveMinion(this, isFriendly);

        hpMultiplier = 1f;
        attackMultiplier = 1f;

        //spawn minion indicator
        if (minionInfo == null)
        {
            MinionPoolManager tempManager = MinionPoolManager.singleton;

            if (isFriendly)
            {
                minionInfo = Instantiate(tempManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(tempManager.minioninfo_e);
            }

            minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
        }
        // The indicator is reset to full HP and the full lifetime, using e_totalLifeTime for
        // enemies.
        minionInfo.SetPosition(_position);
        minionInfo.SetHpBarFill(1f);
        minionInfo.SetLifeTime((int)((isFriendly) ? (totalLifeTime) : (e_totalLifeTime)));
        // Outside the tutorial the indicator stays hidden until the minion takes damage or has 5
        // seconds left.
        minionInfo.gameObject.SetActive(MinionSpawner.singleton.isTutorial);

        StartBehaviour();
    }

    /// <summary>
    /// Same as the two-argument Spawn but keeps the given multipliers, which ResetStats applies to
    /// enemy damage and max HP; for example 1.5 turns e_damage 10 into 15.
    /// </summary>
    public void Spawn(Vector3 _position, Quaternion _rotation, float _hpMultiplier, float _attackMultiplier)
    {
        if (isSuicider)
        {
            if (suicideDieEffect == null)
            {
                suicideDieEffect = Instantiate(suicideDieEffectPrefab);
                suicideDieEffect.gameObject.SetActive(false);
            }
        }

        transform.position = _position;
        transform.rotation = _rotation;

        MinionPoolManager.singleton.AddAliveMinion(this, isFriendly);

        hpMultiplier = _hpMultiplier;
        attackMultiplier = _attackMultiplier;

        //spawn minion indicator
        if (minionInfo == null)
        {
            MinionPoolManager tempManager = MinionPoolManager.singleton;

            if (isFriendly)
            {
                minionInfo = Instantiate(tempManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(tempManager.minioninfo_e);
            }

            minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
        }
        minionInfo.SetPosition(_position);
        minionInfo.SetHpBarFill(1f);
        minionInfo.SetLifeTime((int)((isFriendly) ? (totalLifeTime) : (e_totalLifeTime)));
        minionInfo.gameObject.SetActive(MinionSpawner.singleton.isTutorial);

        StartBehaviour();
    }

    /// <summary>
    /// Same as the two-argument Spawn, plus it sets bossPosition to the given point, activates the
    /// object and syncs the animator speed before StartBehaviour; enemies still have bossPosition
    /// replaced by the player position there.
    /// </summary>
    public void Spawn(Vector3 _position, Quaternion _rotation, Vector3 _targetPosition)
    {
        if (isSuicider)
        {
            if (suicideDieEffect == null)
            {
                suicideDieEffect = Instantiate(suicideDieEffectPrefab);
                suicideDieEffect.gameObject.SetActive(false);
            }
        }

        transform.position = _position;
        transform.rotation = _rotation;
        bossPosition = _targetPosition;

        MinionPoolManager.singleton.AddAliveMinion(this, isFriendly);

        hpMultiplier = 1f;
        attackMultiplier = 1f;
        gameObject.SetActive(true);
        animator.SetFloat("AttackSpeed", attackSpeed);

        //spawn minion indicator
        if (minionInfo == null)
        {
            MinionPoolManager tempManager = MinionPoolManager.singleton;

            if (isFriendly)
            {
                minionInfo = Instantiate(tempManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(tempManager.minioninfo_e);
            }

            minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
        }
        minionInfo.SetPosition(_position);
        minionInfo.SetHpBarFill(1f);
        minionInfo.SetLifeTime((int)((isFriendly) ? (totalLifeTime) : (e_totalLifeTime)));
        minionInfo.gameObject.SetActive(MinionSpawner.singleton.isTutorial);

        StartBehaviour();
    }

    /// <summary>
    /// Shuts the minion down: stops attacks, disables navigation, drops rewards for enemies, hides
    /// the indicator, clears flags, deactivates the object, unregisters it and fires OnDespawn.
    /// </summary>
    public void Despawn()
    {
        StopAttack();

        // The agent is disabled before deactivation and re-enabled by StartBehaviour on the next
        // spawn.
        if (agent.enabled)
        {
            agent.enabled = false;
        }
        
        if(isFriendly == false)
        {
            // Enemy deaths release the prepared mana star at the death position.
            manaStar.Activate(transform.position);


            //if list is not empty, increment quest
            if (SaveDataManager.singleton.saveData.activeQuestSaveDatas.Count > 0)
            {
                // Only the first active quest in the list is advanced, by one per enemy death.
                SaveDataManager.singleton.saveData.activeQuestSaveDatas[0].currentCount += 1;
            }
        }

        //despawn minion indicator
        if (minionInfo != null)
        {
            minionInfo.gameObject.SetActive(false);
        }

        // Clearing alive here is what stops Update, ReceiveDamage and later explosions from acting
        // on this minion again.
        alive = false;
        attackingEnemy = false;
        attackingBoss = false;
        enemyFound = false;
        targetBehaviour = null;

        MinionDieParticleSpawner.singleton.Spawn(transform.position, Quaternion.identity);

        // Deactivating the object also stops its running coroutines, such as a pending IEnAttack
        // or delayed damage.
        gameObject.SetActive(false);

        if (isFriendly)
        {
            // Friendly minions are also removed from the boss bookkeeping kept by MinionSpawner.
            MinionSpawner.singleton.RemoveMinionFromBoss(this.gameObject);
        }

        MinionPoolManager.singleton.RemoveAliveMinion(this, isFriendly);

        // The death effect is placed at the death position before it is shown and told to disable
        // itself.
        if(isSuicider)
        {
            suicideDieEffect.transform.position = transform.position;
            suicideDieEffect.transform.rotation = transform.rotation;
            suicideDieEffect.gameObject.SetActive(true);
            suicideDieEffect.StartDisable();
        }

        if (OnDespawn != null)
        {
            OnDespawn();
        }
        
    }

    /// <summary>
    /// One-time setup: caches managers, computes stats from the summoner data (friendly) or the e_
    /// fields (enemy), disables the agent, captures the original color and fetches the projectile
    /// pool.
    /// </summary>
    public void Initialize()
    {
        summonerManager = SummonerManager.singleton;
        skillCaster = SkillCasterNEW.instance;

        //initialize stats
        if (isFriendly)
        {
            // Outside the tutorial, friendly stats come from the selected summoner's minion entry
            // plus the passive skill bonuses.
            if(MinionSpawner.singleton.isTutorial == false)
            {
                Summoner summoner = summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex];
                maxHP = summoner.minion[minionType].GetTotalHP();
                // The passive damage bonus is truncated to int before being added, so 2.9 adds
                // only 2.
                damage = summoner.minion[minionType].GetTotalAttack() + (int)skillCaster.passiveMinionDmg;
                totalLifeTime = summoner.minion[minionType].GetTotalLifeTime() + skillCaster.passiveMinionLifetime;
                attackSpeed = summoner.minion[minionType].GetTotalAttackSpeed() + skillCaster.passiveMinionAs;
                moveMentSpeed = summoner.minion[minionType].GetTotalSpeed() + skillCaster.passiveMinionMs;
                atkReturnPercentage = skillCaster.passiveMinionReturnAtk;
                // A faster attack shortens the hit delay; for example 0.5 at attackSpeed 2 becomes
                // 0.25.
                damageDelay = damageDelay * (1f / attackSpeed);
            }
            else
            {
                // The tutorial always uses the first summoner and no passive bonuses.
                maxHP = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalHP();
                damage = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalAttack();
                totalLifeTime = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalLifeTime();
                attackSpeed = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalAttackSpeed();
                moveMentSpeed = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalSpeed();
            }
        }
        else
        {
            maxHP = e_maxHP;
            damage = e_damage;
            totalLifeTime = e_totalLifeTime;
            attackSpeed = e_attackSpeed;
            damageDelay = damageDelay * (1f / attackSpeed);
            moveMentSpeed = e_movementSpeed;
            
            // Enemies fetch the shared mana UI pool by name.
            mpObjectPool = UIPoolManager.singleton.GetPool("ManaObject");
        }


        currentHP = maxHP;
        // remainingLifeTime is taken from totalLifeTime here and again in ResetStats on every
        // spawn.
        remainingLifeTime = totalLifeTime;
        agent.speed = moveMentSpeed;
        animator.SetFloat("AttackSpeed", attackSpeed);

        //initialize behaviour

        navigationStarted = false;
        // The agent stays off until StartBehaviour enables it, so no path is computed before the
        // minion is placed.
        agent.enabled = false;

        targetingBoss = true;

        // Reading renderer.material gives this renderer its own material instance, so later color
        // changes tint only this minion.
        oriColor = renderer.material.color;

        if(isRange == true)
        {
            // Only ranged minions need a projectile pool, looked up by their projectile prefab.
            projectilePool = ProjectilePoolManager.singleton.GetPool(projectilePrefab);
        }

        if(MinionSpawner.singleton.isTutorial == true)
        {
            if (minionInfo == null)
            {
                MinionPoolManager tempManager = MinionPoolManager.singleton;

                if (isFriendly)
                {
                    minionInfo = Instantiate(tempManager.minioninfo);
                }
                else
                {
                    minionInfo = Instantiate(tempManager.minioninfo_e);
                }

                minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
            }
            // Enemies divide by e_maxHP rather than the multiplied maxHP, so a boosted enemy's bar
            // can start above full.
            minionInfo.SetHpBarFill(currentHP / ((isFriendly) ? (maxHP) : (e_maxHP)));
            minionInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the boss friendly attacks hit; Update replaces it when it is null or dead.
    /// </summary>
    public void SetTarget(BossBehaviour _bossbehaviour)
    {
        bossBehaviour = _bossbehaviour; 
    }

    /// <summary>
    /// Resets stats, activates and enables the agent, then does one ray sweep: if an opposing
    /// minion is seen it goes straight to ChaseMinion, otherwise it navigates to bossPosition.
    /// </summary>
    public void StartBehaviour()
    {
        //initialize behaviour
        targetingBoss = true;
        navigationStarted = false;

        if(isFriendly == false)
        {
            // Enemy minions always head for the player's current position at spawn.
            bossPosition = PlayerStat.instance.playerPosition;
        }

        AudioSource.PlayClipAtPoint(spawnSound, transform.position);

        // Stats are reset before the minion is marked alive so it never acts with values from a
        // previous life.
        ResetStats();

        gameObject.SetActive(true);
        alive = true;

        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        navigationStarted = true;
        // The agent is enabled here so that the ChaseMinion state and StartNavigate can set
        // destinations.
        agent.enabled = true;

        // Enemy detection
        if (ignoreMinion == false)
        {
            // With the defaults, 0.25 * 35 = 8.75 truncates to 8 rays.
            if (numberOfRays == 0)
            {
                numberOfRays = (int)(viewQuality * viewAngle);
            }

            // Adjust angle to start 
            float angle = viewAngle / -2f;

            hitPoints.Clear();

            RaycastHit hit = new RaycastHit();

            for (int i = 0; i < numberOfRays; i++)
            {
                // Each ray is the forward direction rotated about the minion's up axis by the
                // current angle.
                Vector3 direction = Quaternion.AngleAxis(angle, transform.up) * transform.forward;

                if (showViewArea)
                {
                    Color targetColor = (isFriendly) ? (Color.green) : (Color.red);
                    Debug.DrawLine(transform.position, transform.position + direction * viewRange, targetColor);
                }


                // A ray stops at the first collider it hits, so a minion hidden behind another
                // collider is not seen.
                if (Physics.Raycast(transform.position, direction, out hit, viewRange))
                {
                    string tag = (isFriendly) ? ("Enemy") : ("Troop");

                    if (hit.collider.CompareTag(tag))
                    {
                        if (hitPoints.Contains(hit.transform) == false)
                        {
                            hitPoints.Add(hit.transform);
                        }
                    }
                }

                // With the defaults the step is 4 degrees, so the 8 rays run from -17.5 to 10.5
                // degrees.
                angle += (1f / viewQuality);
            }

            //Find closest one to travel

            if (hitPoints.Count > 0)
            {
                // Only hits closer than 100 units can replace index 0; if none is, the first hit
                // found stays the target.
                float shortest = 100; //magical number
                int shortestIndex = 0;

                for (int i = 0; i < hitPoints.Count; i++)
                {
                    if (Vector3.Distance(transform.position, hitPoints[i].position) < shortest)
                    {
                        shortest = Vector3.Distance(transform.position, hitPoints[i].position);
                        shortestIndex = i;
                    }
                }

                targetBehaviour = hitPoints[shortestIndex].GetComponent<MinionBehaviour>();
                state = MinionStateMachine.ChaseMinion;
                enemyFound = true;
                // Returning skips StartNavigate; the ChaseMinion state sets the destination on the
                // next Update.
                return;
            }
        }

        state = MinionStateMachine.GoToBoss;
        StartNavigate();
    }

    /// <summary>
    /// Adds lifetime without any cap at totalLifeTime.
    /// </summary>
    public void RestoreLifeTime(float _lifeTime)
    {
        remainingLifeTime += _lifeTime;
    }

    /// <summary>
    /// Adds to the live stats and pushes them to the animator and agent; RemoveBuff must be called
    /// with the same values to undo it, and ResetStats also discards it on the next spawn.
    /// </summary>
    public void ApplyBuff(int _damage, float _attackSpeed, float _movementSpeed)
    {
        damage += _damage;
        attackSpeed += _attackSpeed;
        moveMentSpeed += _movementSpeed;
        animator.SetFloat("AttackSpeed", attackSpeed);
        agent.speed = moveMentSpeed;
    }

    /// <summary>
    /// Replaces, rather than adds to, the percentage of melee or touch damage that is returned to
    /// attackers.
    /// </summary>
    public void SetAtkReflect(float _percentage)
    {
        atkReturnPercentage = _percentage;
    }

    public void SetSkillReflect(float _percentage)
    {
        skillReturnPercentage = _percentage;
    }

    public void RemoveBuff(int _damage, float _attackSpeed, float _movementSpeed)
    {
        damage -= _damage;
        attackSpeed -= _attackSpeed;
        moveMentSpeed -= _movementSpeed;
        animator.SetFloat("AttackSpeed", attackSpeed);
        agent.speed = moveMentSpeed;
    }

    /// <summary>
    /// Applies one boss hit unless the minion is fighting another minion; with no boss set it looks
    /// up the first object tagged Boss.
    /// </summary>
    public void InflictDamage()
    {
        if (attackingEnemy)
            return;

        if(bossBehaviour == null)
        {
            bossBehaviour = GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>();
        }

        bossBehaviour.TakeDamage((int)damage);
    }

    /// <summary>
    /// Slows by a flat amount for a duration, tints the body, and schedules SlowMsEnd by name.
    /// </summary>
    public void SlowMsStart(float _slowMs, float _duration)
    {
        // Calling this again before the first slow ends restores the earlier slow first, so only
        // the latest amount is active and pending.
        CancelInvoke("SlowMsEnd");
        SlowMsEnd();
        slowedMs = _slowMs;

        // The slow is clamped so speed never goes negative; for example speed 3 with slow 5 stores
        // 3 and sets speed 0, and SlowMsEnd later adds the 3 back.
        if(moveMentSpeed - slowedMs < 0)
        {
            slowedMs = moveMentSpeed;
            moveMentSpeed = 0;
        }
        else
        {
            moveMentSpeed -= slowedMs;
        }
        
        agent.speed = moveMentSpeed;

        renderer.material.color = slowedColor;

        Invoke("SlowMsEnd", _duration);
    }

    /// <summary>
    /// Stops the attack animation, and the agent only when the minion is moving; the state itself
    /// is kept so ResumeAction can restore it.
    /// </summary>
    public void PauseAllAction()
    {
        if (animator.GetBool("Attack"))
        {
            animator.SetBool("Attack", false);
        }

        if ((state == MinionStateMachine.GoToBoss) || (state == MinionStateMachine.ChaseMinion))
        {
            agent.Stop();
        }
    }

    /// <summary>
    /// Restarts whichever action matches the kept state: the attack animation or agent movement.
    /// </summary>
    public void ResumeAction()
    {
        if((state == MinionStateMachine.AttackBoss) || (state == MinionStateMachine.AttackMinion))
        {
            animator.SetBool("Attack", true);
        }
        else if((state == MinionStateMachine.GoToBoss) || (state == MinionStateMachine.ChaseMinion))
        {
            agent.Resume();
        }
    }

    /// <summary>
    /// Adds back exactly the stored slow and zeroes it, so calling it again without an active slow
    /// changes nothing.
    /// </summary>
    private void SlowMsEnd()
    {
        moveMentSpeed += slowedMs;
        agent.speed = moveMentSpeed;
        slowedMs = 0f;
        renderer.material.color = oriColor;
    }

    /// <summary>
    /// Heals up to maxHP; excess healing is discarded.
    /// </summary>
    public void Heal(int _healAmount)
    {
        currentHP += _healAmount;
        if(currentHP > maxHP)
        {
            currentHP = maxHP;
        }
    }

    /// <summary>
    /// Main damage path: ignores hits after the game ended, zero hits and dead minions, applies
    /// reduceDamage, updates the indicator, shows the number and despawns at 0 HP.
    /// </summary>
    public void ReceiveDamage(float _damage)
    {
        if (PlayerStat.instance.gameEnded)
            return;

        if (_damage == 0f)
            return;

        if (alive == false)
        {
            return;
        }

        StartCoroutine(IEnFlashBodyColor());

        // For example reduceDamage 0.5 turns a 40 hit into 20.
        if (reduceDamage > 0)
        {
            _damage *= reduceDamage;
        }

        // Negative damage is clamped to 0 so a hit can never heal.
        if (_damage < 0)
        {
            _damage = 0;
        }

        currentHP -= _damage;

        //update minion indicator's hp bar
        if (minionInfo == null)
        {
            MinionPoolManager tempManager = MinionPoolManager.singleton;

            if (isFriendly)
            {
                minionInfo = Instantiate(tempManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(tempManager.minioninfo_e);
            }

            minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
        }

        // Any hit makes the indicator visible even outside the tutorial.
        if(minionInfo.gameObject.activeInHierarchy == false)
        {
            minionInfo.gameObject.SetActive(true);
        }

        // Enemies divide by e_maxHP, as in Initialize.
        minionInfo.SetHpBarFill(currentHP / ((isFriendly) ? (maxHP) : (e_maxHP)));

        var color = Color.red;

        // The floating number shows the damage truncated to an int.
        UIElementSpawner.singleton.SpawnTextWithSound(transform.position, 50f, ((int)_damage).ToString(), color, takeDamageSound);

        // At 0 or below the minion despawns; currentHP is left at its negative value.
        if (currentHP <= 0)
        {
            Despawn();
        }
    }

    /// <summary>
    /// Integer hit from an attacker; returns the share of damage that the caller takes back, which
    /// IEnAttack subtracts from its own HP.
    /// </summary>
    public float ReceiveDamage(bool _isSkill, int _damage)
    {
        if (PlayerStat.instance.gameEnded)
            return 0f;

        StartCoroutine(IEnFlashBodyColor());

        if (reduceDamage > 0)
        {
            // Reduction is truncated to int, so 25 * 0.5 = 12.5 becomes 12.
            _damage = (int)(_damage * reduceDamage);
        }
        if (_damage < 0)
        {
            _damage = 0;
        }

        currentHP -= _damage;

        //update minion indicator's hp bar
        if (minionInfo == null)
        {
            MinionPoolManager tempManager = MinionPoolManager.singleton;

            if (isFriendly)
            {
                minionInfo = Instantiate(tempManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(tempManager.minioninfo_e);
            }

            minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
        }

        if (minionInfo.gameObject.activeInHierarchy == false)
        {
            minionInfo.gameObject.SetActive(true);
        }

        minionInfo.SetHpBarFill(currentHP / ((isFriendly) ? (maxHP) : (e_maxHP)));

        var color = Color.red;

        UIElementSpawner.singleton.SpawnTextWithSound(transform.position, 50f, _damage.ToString(), color, takeDamageSound);

        if (currentHP <= 0)
        {
            Despawn();
        }

        // Skill hits return skillReturnPercentage, others atkReturnPercentage, as plain
        // multipliers; for example 20 damage at 0.1 returns 2.
        if (_isSkill)
        {
            return _damage * skillReturnPercentage;
        }

        return _damage * atkReturnPercentage;
    }

    /// <summary>
    /// Removes the fixed touchDamage, shows a "!" marker, and returns the reflected amount.
    /// </summary>
    public float ReceiveTouchDamage()
    {
        if (PlayerStat.instance.gameEnded)
            return 0f;

        StartCoroutine(IEnFlashBodyColor());

        currentHP -= touchDamage;

        //update minion indicator's hp bar
        if (minionInfo == null)
        {
            MinionPoolManager tempManager = MinionPoolManager.singleton;

            if (isFriendly)
            {
                minionInfo = Instantiate(tempManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(tempManager.minioninfo_e);
            }

            minionInfo.SetCanvasInfo(tempManager.minioninfoCanvas, tempManager.refResolution, tempManager.minioninfoYOffset);
        }

        if (minionInfo.gameObject.activeInHierarchy == false)
        {
            minionInfo.gameObject.SetActive(true);
        }

        minionInfo.SetHpBarFill(currentHP / ((isFriendly) ? (maxHP) : (e_maxHP)));

        UIElementSpawner.singleton.SpawnTextWithSound(transform.position, 10f, "!", Color.red, takeDamageSound);

        if (currentHP <= 0)
        {
            Despawn();
        }

        // Here the return value is divided by 100; for example 25 touch damage at 10 returns 2.5.
        return touchDamage * atkReturnPercentage / 100f;
    }

    /// <summary>
    /// Starts a delayed hit only while alive; the delayed hit itself is checked again by the float
    /// ReceiveDamage.
    /// </summary>
    public void WaitAndReceiveDamage(float _time, int _damage)
	{
        if (alive == false)
        {
            return;
        }
        StartCoroutine(IEnWaitAndReceiveDamage(_time, _damage));
	}

    /// <summary>
    /// The int is passed to the float ReceiveDamage overload, so this path uses the dead and
    /// zero-damage guards.
    /// </summary>
    IEnumerator IEnWaitAndReceiveDamage(float _time, int _damage)
	{
        yield return new WaitForSeconds(_time);
        ReceiveDamage(_damage);
	}

	/// <summary>
	/// Shows the damage color for 0.25 seconds, then returns to the slowed color if a slow is
	/// active, otherwise to the original color.
	/// </summary>
	IEnumerator IEnFlashBodyColor()
	{
        renderer.material.color = damageColor;

        yield return new WaitForSeconds(0.25f);

        if(slowedMs == 0f)
        {
            renderer.material.color = oriColor;
        }
        else
        {
            renderer.material.color = slowedColor;
        }
		
	}

    /// <summary>
    /// Starts one delayed hit; each call starts a separate coroutine.
    /// </summary>
    public void Attack()
    {
        attackFinish = false;
        attackRoutine = StartCoroutine(IEnAttack());
    }

    /// <summary>
    /// Only sets the flag; a pending IEnAttack is stopped by deactivation in Despawn.
    /// </summary>
    public void StopAttack()
    {
        attackFinish = true;
    }

    public void CheckAttack()
    {
        if (attackFinish == false)
        {
            attackFinish = false;
        }
    }

    /// <summary>
    /// Restores per-life stats on every spawn, discarding buffs and slows from a previous life, and
    /// refills HP and lifetime.
    /// </summary>
    private void ResetStats()
    {
        if (isFriendly)
        {
            // Regular friendly minions recompute from the summoner data, as Initialize does, but
            // leave maxHP and lifetime as Initialize set them.
            if (isSkill == false)
            {
                if (MinionSpawner.singleton.isTutorial == false)
                {
                    Summoner summoner = summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex];
                    damage = summoner.minion[minionType].GetTotalAttack() + (int)skillCaster.passiveMinionDmg;
                    attackSpeed = summoner.minion[minionType].GetTotalAttackSpeed() + skillCaster.passiveMinionAs;
                    moveMentSpeed = summoner.minion[minionType].GetTotalSpeed() + skillCaster.passiveMinionMs;
                    atkReturnPercentage = skillCaster.passiveMinionReturnAtk;
                }
                else
                {
                    damage = summonerManager.summonerList[0].minion[minionType].GetTotalAttack();
                    attackSpeed = summonerManager.summonerList[0].minion[minionType].GetTotalAttackSpeed();
                    moveMentSpeed = summonerManager.summonerList[0].minion[minionType].GetTotalSpeed();
                }
            }
            else
            {
                // Friendly skill minions use the e_ stat fields, including maxHP.
                maxHP = e_maxHP;
                damage = e_damage;
                attackSpeed = e_attackSpeed;
                moveMentSpeed = e_movementSpeed;
            }
        }
        else
        {
            // Enemy damage and max HP are scaled and truncated; for example e_maxHP 50 at 1.25
            // gives 62.
            damage = (int)(e_damage * attackMultiplier);
            maxHP = (int)(e_maxHP * hpMultiplier);
            attackSpeed = e_attackSpeed;
            moveMentSpeed = e_movementSpeed;
        }

        currentHP = maxHP;
        // Lifetime is never scaled by the multipliers.
        remainingLifeTime = totalLifeTime;
        animator.SetFloat("AttackSpeed", attackSpeed);
        agent.speed = moveMentSpeed;
        // Restoring the original color also clears any leftover slow or damage tint.
        renderer.material.color = oriColor;
    }

    /// <summary>
    /// Enables the agent and sends it to bossPosition with normal obstacle avoidance.
    /// </summary>
    private void StartNavigate()
    {
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        navigationStarted = true;
        agent.enabled = true;
        agent.SetDestination(bossPosition);
    }

    /// <summary>
    /// Same fan sweep as StartBehaviour, run every GoToBoss frame; the nearest seen opposing minion
    /// becomes the chase target.
    /// </summary>
    private void DetectEnemy()
    {
        if (numberOfRays == 0)
        {
            numberOfRays = (int)(viewQuality * viewAngle);
        }

        // Adjust angle to start 
        float angle = viewAngle / -2f;

        hitPoints.Clear();

        RaycastHit hit = new RaycastHit();

        for (int i = 0; i < numberOfRays; i++)
        {
            Vector3 direction = Quaternion.AngleAxis(angle, transform.up) * transform.forward;

            if (showViewArea)
            {
                Color targetColor = (isFriendly) ? (Color.green) : (Color.red);
                Debug.DrawLine(transform.position, transform.position + direction * viewRange, targetColor);
            }

            if (Physics.Raycast(transform.position, direction, out hit, viewRange))
            {
                string tag = (isFriendly) ? ("Enemy") : ("Troop");

                // Each minion is added once even when several rays hit it.
                if (hit.collider.CompareTag(tag) && (hitPoints.Contains(hit.transform) == false))
                {
                    hitPoints.Add(hit.transform);
                }
            }

            angle += (1f / viewQuality);
        }

        //Find closest one to travel

        if (hitPoints.Count > 0)
        {
            // As in StartBehaviour, hits 100 or more away never replace index 0.
            float shortest = 100; //magical number
            int shortestIndex = 0;

            for (int i = 0; i < hitPoints.Count; i++)
            {
                float distance = Vector3.Distance(transform.position, hitPoints[i].position);

                if (distance < shortest)
                {
                    shortest = distance;
                    shortestIndex = i;
                }
            }

            targetBehaviour = hitPoints[shortestIndex].GetComponent<MinionBehaviour>();
            state = MinionStateMachine.ChaseMinion;
            enemyFound = true;
        }
    }

    /// <summary>
    /// Picks the nearest living opposing minion within attackRange + 0.1 from the pool manager's
    /// alive lists, otherwise returns to the boss.
    /// </summary>
    private void FindNewEnemy()
    {
        if (alive == false)
        {
            return;
        }

        // For example attackRange 1.5 gives a search radius of 1.6; only minions inside it
        // qualify.
        float closestDistance = attackRange + 0.1f;
        int closestIndex = -1;

        // The loop runs over a copy of the alive list, so minions added or removed during it do
        // not change the iteration.
        List<MinionBehaviour> candidates = (isFriendly)
            ? new List<MinionBehaviour>(MinionPoolManager.singleton.aliveUnFriendlyMinion)
            : new List<MinionBehaviour>(MinionPoolManager.singleton.aliveFriendlyMinion);

        for (int i = 0; i < candidates.Count; i++)
        {
            float distance = Vector3.Distance(transform.position, candidates[i].transform.position);

            if ((distance < closestDistance) && (candidates[i].alive))
            {
                closestIndex = i;
                closestDistance = distance;
            }
        }

        // Nothing nearby: stop attacking and walk back to bossPosition.
        if (closestIndex == -1)
        {
            animator.SetBool("Attack", false);
            state = MinionStateMachine.GoToBoss;
            targetBehaviour = null;
            navigationStarted = true;
            agent.SetDestination(bossPosition);
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
            agent.Resume();
        }
        else
        {
            state = MinionStateMachine.ChaseMinion;
            targetBehaviour = candidates[closestIndex].GetComponent<MinionBehaviour>();
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
            agent.Resume();
        }
    }

    /// <summary>
    /// Waits damageDelay, then applies the hit for the current state: melee damage directly, or a
    /// pooled projectile for ranged minions.
    /// </summary>
    IEnumerator IEnAttack()
    {
        // The state is read after the delay, so a minion that changed state meanwhile hits
        // according to its new state.
        yield return new WaitForSeconds(damageDelay);

        if (alive)
        {
            GetComponent<AudioSource>().PlayOneShot(attackSound);

            if (!isRange) // melee
            {
                if (state == MinionStateMachine.AttackMinion) // attack minion
                {
                    if ((targetBehaviour != null) && (targetBehaviour.alive))
                    {
                        // Melee hits on minions take back the reflected share, which can kill the
                        // attacker.
                        currentHP -= targetBehaviour.ReceiveDamage(false, (int)damage);

                        if (currentHP <= 0)
                        {
                            Despawn();
                        }
                    }
                }
                else if (state == MinionStateMachine.AttackBoss) // attack boss
                {
                    if (isFriendly)
                    {
                        bossBehaviour.TakeDamage((int)damage);
                    }
                    else
                    {
                        // Enemy melee hits on the player also subtract the amount PlayerStat
                        // returns from the attacker's HP.
                        currentHP -= PlayerStat.instance.ReduceHP(false, (int)damage);
                    }
                }

            }
            else // ranged
            {
                //spawn projectile and initialize
                Vector3 target = Vector3.zero;

                if (state == MinionStateMachine.AttackMinion)
                {
                    if ((targetBehaviour != null) && (targetBehaviour.alive))
                    {
                        // If the target died during the delay, the projectile is still fired,
                        // toward Vector3.zero.
                        target = targetBehaviour.transform.position;
                    }

                    MinionProjectileBehaviour projectile =
                        projectilePool.SpawnAndReturnObject(shootingPoint.position, Quaternion.identity, target, attackRange, (int)damage) as MinionProjectileBehaviour;
                    // The owner reference lets the projectile refer back to the minion that fired
                    // it.
                    projectile.owner = this;
                }
                else if (state == MinionStateMachine.AttackBoss)
                {
                    // Friendly ranged minions aim at bossPosition, enemies at the player's current
                    // position.
                    if (isFriendly)
                    {
                        target = bossPosition;
                    }
                    else
                    {
                        target = PlayerStat.instance.playerPosition;
                    }

                    MinionProjectileBehaviour projectile =
                        projectilePool.SpawnAndReturnObject(shootingPoint.position, Quaternion.identity, target, attackRange, (int)damage) as MinionProjectileBehaviour;
                    projectile.owner = this;
                }
            }
        }
    }
}
