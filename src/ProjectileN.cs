/*
 * Reusable projectile that flies at an assigned target, applies damage chosen by its own tag and
 * the tag of what it touches, then deactivates itself after a delay. One of the Setup methods
 * supplies target and damage and can switch on splash, chain or bonus-damage behaviour; OnEnable
 * resets the visuals and plays the spawn sound on each activation. Update steers and moves the
 * projectile and treats a dead or missing target as a hit. HitSomething swaps effects, spawns
 * splash and chain objects from this projectile's own pools, and schedules DestroyMe. DestroyMe
 * deactivates the object and clears the destroyed flag so it can fly again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileN : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private GameObject mainEffect;
    [SerializeField]
    private GameObject hitEffect;
    [SerializeField]
    private float delayBeforeDestroy;
    
    /// <summary>
    /// Set only by SetupSplash and never cleared, so splash stays on for every later flight of this
    /// instance.
    /// </summary>
    private bool doSplashDamage;
    private float splashDamageMultiplier;
    private float splashRadius;
    private GameObject splashPrefab;
    /// <summary>
    /// Splash objects owned by this projectile and reused across hits.
    /// </summary>
    private List<GameObject> splashObjectPool = new List<GameObject>();

    private bool isChain;
    /// <summary>
    /// Chance in percent, 0 to 100, that a hit spawns a chain object.
    /// </summary>
    private float chainCurrentPercentage;
    /// <summary>
    /// Subtracted from the chance given to each chain object spawned, so every further link is less
    /// likely.
    /// </summary>
    private float chainPercentageDecrease;
    private float chainDamageMultiplier;
    private GameObject chainObjectPrefab;
    private List<GameObject> chainObjectPool = new List<GameObject>();

    /// <summary>
    /// Bonus fractions added on top of base damage: the hero multiplier applies to Boss and
    /// Summoner hits, the tower multiplier to SubBoss hits. Only SetupKiller sets them; at their
    /// default of 0 damage is unchanged.
    /// </summary>
    private float heroKillerDmgMult;
    private float towerKillerDmgMult;

    private Transform myTransform;
    private Transform target;
    private float damage;

    private bool homingMovement;
    /// <summary>
    /// Blocks movement and further trigger hits from HitSomething until DestroyMe clears it.
    /// </summary>
    private bool destroyed;

    /// <summary>
    /// Passed on by ally and enemy projectile hits; summoner projectiles damage minions without it.
    /// </summary>
    private bool isCrit;


    // Audio
    [SerializeField]
    private AudioClip   spawnSound;
    [SerializeField]
    private AudioClip   hitSound;
    [SerializeField]
    private AudioClip   hitBossSound;
    [SerializeField]
    private AudioSource audioSource;


    void Start()
    {
        myTransform = GetComponent<Transform>();
    }


    /// <summary>
    /// Runs on every reactivation, so it restores the flight effect and hides the hit effect left
    /// from the previous hit. If no AudioSource was assigned, it falls back to one on this object.
    /// </summary>
    void OnEnable()
    {
        if(audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }       
        
        mainEffect.SetActive(true);
        hitEffect.SetActive(false);
        AudioPlayOneShot(spawnSound);
    }


    /// <summary>
    /// Playback is skipped silently when there is no AudioSource.
    /// </summary>
    void AudioPlayOneShot(AudioClip clip)
    {
        if ( audioSource != null )
        {
            audioSource.PlayOneShot(clip);
        }
    }
	

	/// <summary>
	/// Unity's null check on target is also true for a destroyed object. Either way the projectile
	/// bursts in place instead of flying on. A target without an IBattleObject component makes the
	/// IsDead call throw.
	/// </summary>
	void Update ()
    {	
        if (target != null)
        {
            if (!destroyed && target.GetComponent<IBattleObject>().IsDead())
            {
                // A dead target counts as a hit, so the projectile stops chasing it.
                HitSomething();
            }

            if (!destroyed)
            {
                // Non-homing shots snap to face the target each frame; homing shots turn toward it
                // gradually.
                if (!homingMovement)
                {
                    myTransform.LookAt(target);
                }
                else
                {
                    Quaternion rotationToTarget = Quaternion.LookRotation(target.position - myTransform.position);
                    // The blend factor is 10 * deltaTime, capped at 1. At 60 fps that covers about
                    // 0.167 of the remaining angle per frame; at 10 fps or below it snaps fully.
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rotationToTarget, Mathf.Min(10 * Time.deltaTime, 1));
                }

                // Moves along the current facing, so homing projectiles curve rather than fly
                // straight.
                myTransform.position += myTransform.forward * moveSpeed * Time.deltaTime;
            }
        }
        else
        {
            if (!destroyed)
            {
                HitSomething();
            }
        }
    }

    /// <summary>
    /// Returns the first inactive pooled splash object, or instantiates one tagged like this
    /// projectile. Damage and radius are set only when an object is created, so reused ones keep
    /// the values they were created with.
    /// </summary>
    GameObject GetInactiveSplashPool()
    {
        for (int a = 0; a < splashObjectPool.Count; a++)
        {
            if (!splashObjectPool[a].activeInHierarchy)
            {
                return splashObjectPool[a];
            }
        }

        GameObject newChain = Instantiate(splashPrefab);
        newChain.tag = this.tag;
        newChain.GetComponent<SplashObjectN>().SetProperties(damage * splashDamageMultiplier, splashRadius);
        splashObjectPool.Add(newChain);
        return newChain;
    }

    /// <summary>
    /// Same pooling for chain objects. A new one receives this projectile, damage *
    /// chainDamageMultiplier and a reduced chance: 60 with a decrease of 20 passes 40.
    /// </summary>
    GameObject GetChainObjectFromPool()
    {
        for (int a = 0; a < chainObjectPool.Count; a++)
        {
            if (!chainObjectPool[a].activeInHierarchy)
            {
                return chainObjectPool[a];
            }
        }

        GameObject newChain = Instantiate(chainObjectPrefab);
        newChain.tag = this.tag;
        newChain.GetComponent<ChainedObjectN>().SetupChain(gameObject, damage * chainDamageMultiplier, chainDamageMultiplier, chainCurrentPercentage - chainPercentageDecrease, chainPercentageDecrease, chainObjectPrefab);
        chainObjectPool.Add(newChain);
        return newChain;
    }

    /// <summary>
    /// Sets destroyed first, so neither Update nor OnTriggerEnter can run this again before
    /// DestroyMe.
    /// </summary>
    void HitSomething()
    {
        destroyed = true;

        mainEffect.SetActive(false);
        hitEffect.SetActive(true);

        if (doSplashDamage)
        {
            GameObject splashObject = GetInactiveSplashPool();
            splashObject.transform.position = transform.position;
            splashObject.SetActive(true);
        }

        if (isChain)
        {
            // The float Random.Range includes both ends, so a chance of 100 always chains and a
            // chance of 0 chains only on an exact 0 roll.
            float randomFloat = Random.Range(0f, 100f);

            if (randomFloat <= chainCurrentPercentage)
            {
                GameObject chainObject = GetChainObjectFromPool();
                chainObject.transform.position = transform.position;
                chainObject.SetActive(true);
            }
        }

        // The hit effect stays visible for delayBeforeDestroy seconds before the object is
        // deactivated.
        Invoke("DestroyMe", delayBeforeDestroy);
    }

    /// <summary>
    /// Deactivates rather than destroys the object. Target, damage and the splash, chain and killer
    /// settings all persist until a Setup call overwrites them.
    /// </summary>
    void DestroyMe()
    {
        gameObject.SetActive(false);
        destroyed = false;
    }

    public void SetIsCrit(bool _isCrit)
    {
        isCrit = _isCrit;
    }

    /// <summary>
    /// Only this overload sets homingMovement; the other setups keep whatever value it last had.
    /// </summary>
    public void Setup(Transform _target, float _damage, bool _homing = false)
    {
        homingMovement = _homing;
        target = _target;
        damage = _damage;
    }

    public void SetupKiller(Transform _target, float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        target = _target;
        damage = _damage;
        heroKillerDmgMult = _heroKillerDmgMult;
        towerKillerDmgMult = _towerKillerDmgMult;
    }

    /// <summary>
    /// When the pool is empty, it creates the first splash object here, using the damage passed in.
    /// </summary>
    public void SetupSplash(Transform _target, float _damage, float _splashDamageMultipler, float _splashRadius, GameObject _splashPrefab)
    {
        target = _target;
        damage = _damage;

        doSplashDamage = true;
        splashDamageMultiplier = _splashDamageMultipler;
        splashRadius = _splashRadius;
        splashPrefab = _splashPrefab;

        if (splashObjectPool.Count == 0)
        {
            GameObject newChain = Instantiate(_splashPrefab);
            newChain.tag = this.tag;
            newChain.GetComponent<SplashObjectN>().SetProperties(damage * _splashDamageMultipler, _splashRadius);
            splashObjectPool.Add(newChain);
        }
    }

    /// <summary>
    /// _chainPercentage is the percent chance that a hit spawns the next chain link.
    /// </summary>
    public void SetupChain(Transform _target, float _damage, float _chainDamageMultiplier, float _chainPercentage, float _chainPercentageDecrease, GameObject _chainedPrefab)
    {
        target = _target;
        damage = _damage;
        isChain = true;
        chainDamageMultiplier = _chainDamageMultiplier;
        chainCurrentPercentage = _chainPercentage;
        chainPercentageDecrease = _chainPercentageDecrease;
        chainObjectPrefab = _chainedPrefab;
    }

    /// <summary>
    /// This projectile's tag decides which tags count as targets, and contact with any other tag
    /// does nothing. A minion hit only counts when the touched collider carries MinionBodyTriggerN.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (destroyed)
        {
            return;
        }

        switch (gameObject.tag)
        {
            case "AllyProjectile":
                if (other.tag == "EnemyMinion")
                {
                    MinionBodyTriggerN minionInBodyTrigger = other.GetComponent<MinionBodyTriggerN>();
                    if (minionInBodyTrigger != null)
                    {
                        // Marks the target with a ChainHitN, adding one if none exists, and
                        // registers this projectile through AddOwner.
                        if (isChain)
                        {
                            ChainHitN chainHit = other.gameObject.GetComponent<ChainHitN>();
                            if (chainHit == null)
                            {
                                other.gameObject.AddComponent<ChainHitN>().AddOwner(gameObject);
                            }
                            else
                            {
                                chainHit.AddOwner(gameObject);
                            }
                        }

                        if (doSplashDamage)
                        {
                            // A new SplashHitN is added on every splash hit without checking for
                            // an existing one. Minions receive it on the trigger's parent, bosses
                            // on the collider's own object.
                            other.transform.parent.gameObject.AddComponent<SplashHitN>();
                        }

                        // GetComponentInParent searches this object and then its parents, so the
                        // minion body trigger can sit on a child collider.
                        other.GetComponentInParent<MinionBehaviourN>().Damaged(damage, isCrit);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                else if (other.tag == "Boss")
                {
                    EnemyBossBehaviour boss = other.GetComponent<EnemyBossBehaviour>();
                    if (boss != null)
                    {
                        if (isChain)
                        {
                            ChainHitN chainHit = other.gameObject.GetComponent<ChainHitN>();
                            if (chainHit == null)
                            {
                                other.gameObject.AddComponent<ChainHitN>().AddOwner(gameObject);
                            }
                            else
                            {
                                chainHit.AddOwner(gameObject);
                            }
                        }

                        if (doSplashDamage)
                        {
                            other.gameObject.AddComponent<SplashHitN>();
                        }

                        // Boss hits take the hero bonus: damage 50 with heroKillerDmgMult 0.5
                        // deals 75.
                        other.GetComponent<EnemyBossBehaviour>().Damaged(damage + (damage * heroKillerDmgMult), isCrit);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                else if (other.tag == "SubBoss")
                {
                    EnemySubBossBehaviour subBoss = other.GetComponent<EnemySubBossBehaviour>();
                    if (subBoss != null)
                    {
                        if (isChain)
                        {
                            ChainHitN chainHit = other.gameObject.GetComponent<ChainHitN>();
                            if (chainHit == null)
                            {
                                other.gameObject.AddComponent<ChainHitN>().AddOwner(gameObject);
                            }
                            else
                            {
                                chainHit.AddOwner(gameObject);
                            }
                        }

                        if (doSplashDamage)
                        {
                            other.gameObject.AddComponent<SplashHitN>();
                        }

                        // Sub-boss hits take the tower bonus instead of the hero bonus.
                        other.GetComponent<EnemySubBossBehaviour>().Damaged(damage + (damage * towerKillerDmgMult), isCrit);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                break;

            // Mirrors the ally case against AllyMinion and Summoner targets.
            case "EnemyProjectile":
                if (other.tag == "AllyMinion")
                {
                    MinionBodyTriggerN minionInBodyTrigger = other.GetComponent<MinionBodyTriggerN>();
                    if (minionInBodyTrigger != null)
                    {
                        if (isChain)
                        {
                            ChainHitN chainHit = other.gameObject.GetComponent<ChainHitN>();
                            if (chainHit == null)
                            {
                                other.gameObject.AddComponent<ChainHitN>().AddOwner(gameObject);
                            }
                            else
                            {
                                chainHit.AddOwner(gameObject);
                            }
                        }

                        if (doSplashDamage)
                        {
                            other.transform.parent.gameObject.AddComponent<SplashHitN>();
                        }

                        other.GetComponentInParent<MinionBehaviourN>().Damaged(damage, isCrit);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                else if (other.tag == "Summoner")
                {
                    SummonerBehaviourN summoner = other.GetComponent<SummonerBehaviourN>();
                    if (summoner != null)
                    {
                        if (isChain)
                        {
                            ChainHitN chainHit = other.gameObject.GetComponent<ChainHitN>();
                            if (chainHit == null)
                            {
                                other.gameObject.AddComponent<ChainHitN>().AddOwner(gameObject);
                            }
                            else
                            {
                                chainHit.AddOwner(gameObject);
                            }
                        }

                        if (doSplashDamage)
                        {
                            other.transform.parent.gameObject.AddComponent<SplashHitN>();
                        }

                        // Summoners take the hero bonus, the same as bosses do from ally
                        // projectiles.
                        other.GetComponent<SummonerBehaviourN>().Damaged(damage + (damage * heroKillerDmgMult), isCrit);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                break;

            // Summoner shots damage enemy minions with no crit, splash or chain handling. Against
            // Boss or SubBoss they only play a sound and burst, dealing no damage.
            case "SummonerProjectile":
                if (other.tag == "EnemyMinion")
                {
                    MinionBodyTriggerN minionInBodyTrigger = other.GetComponent<MinionBodyTriggerN>();
                    if (minionInBodyTrigger != null)
                    {
                        other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                else if (other.tag == "Boss")
                {
                    AudioPlayOneShot(hitBossSound);

                    HitSomething();
                }
                else if (other.tag == "SubBoss")
                {
                    AudioPlayOneShot(hitBossSound);

                    HitSomething();
                }
                break;
                
            // Mirror of the summoner case: it damages ally minions, while a Summoner only gets a
            // sound and the burst.
            case "EnemySummonerProjectile":
                if (other.tag == "AllyMinion")
                {
                    MinionBodyTriggerN minionInBodyTrigger = other.GetComponent<MinionBodyTriggerN>();
                    if (minionInBodyTrigger != null)
                    {
                        other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                        AudioPlayOneShot(hitSound);

                        HitSomething();
                    }
                }
                else if (other.tag == "Summoner")
                {
                    AudioPlayOneShot(hitBossSound);

                    HitSomething();
                }
                break;
        }
    }
}
