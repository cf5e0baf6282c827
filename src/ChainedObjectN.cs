/*
 * A chain link that searches for a target, strikes it and may pass the chain on. Each enable
 * resets it to a zero-radius sphere, and Update grows the sphere until it touches an opposing
 * minion body or reaches full size. On a hit the link moves onto the target, deals its damage and
 * tags the target with ChainHitN for its owner. HitSomething then rolls whether to start a
 * follow-up link with scaled damage and a lower chance. SetupChain gives a link its owner, damage
 * and chain settings, and HitSomething calls it on a new follow-up before activating it.
 */
using UnityEngine;

public class ChainedObjectN : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField]
    private SphereCollider mySphereCollider;
    [SerializeField]
    private GameObject mainEffect;
    [SerializeField]
    private GameObject hitEffect;
    [SerializeField]
    private float delayBeforeDestroy;

    #endregion

    #region Global Fields

    private GameObject owner;

    private float damage;
    private float chainDamageMultiplier;
    private float chainCurrentPercentage;
    private float chainPercentageDecrease;

    /// <summary>
    /// chainPool holds this link's own follow-up link. It is created on the first successful roll
    /// and reused on later ones.
    /// </summary>
    private GameObject chainedPrefab;
    private GameObject chainPool;

    /// <summary>
    /// At 100 units per second toward a 10-unit limit, a search that finds nothing lasts about 0.1
    /// seconds before the link deactivates itself.
    /// </summary>
    private float sphereExpandSpeed = 100f;
    private float maxSphereSize = 10f;

    /// <summary>
    /// Set on a hit to stop Update from growing the sphere, and cleared on each enable.
    /// </summary>
    private bool targetFound;

    #endregion Global Fields

    #region Behaviour Methods

    private void OnEnable()
    {
        targetFound = false;
        mySphereCollider.radius = 0f;
        mySphereCollider.enabled = true;
        mainEffect.SetActive(true);
        hitEffect.SetActive(false);
    }

    private void Update()
    {
        if (!targetFound)
        {
            mySphereCollider.radius += sphereExpandSpeed * Time.deltaTime;
            if (mySphereCollider.radius >= maxSphereSize)
            {
                DestroyMe();
            }
        }
        
    }

    public void SetupChain(GameObject _owner, float _damage, float _chainDamageMultiplier, float _chainPercentage, float _chainPercentageDecrease, GameObject _chainedPrefab)
    {
        owner = _owner;
        damage = _damage;
        chainDamageMultiplier = _chainDamageMultiplier;
        chainCurrentPercentage = _chainPercentage;
        chainPercentageDecrease = _chainPercentageDecrease;
        chainedPrefab = _chainedPrefab;
    }

    private void HitSomething()
    {
        mainEffect.SetActive(false);
        hitEffect.SetActive(true);
        float _chainHappen = Random.Range(0f, 100f);
        // The roll runs from 0 to 100, so a chance of 60 passes about 60 percent of the time and a
        // negative chance never passes.
        if (_chainHappen <= chainCurrentPercentage)
        {            
            // Only a newly created follow-up is configured. With damage 100, multiplier 0.8,
            // chance 60 and decrease 20, the next link gets 80 damage and a chance of 40, and the
            // one after that gets 64 and 20.
            if (chainPool == null)
            {
                chainPool = Instantiate(chainedPrefab);
                chainPool.transform.position = transform.position;
                chainPool.GetComponent<ChainedObjectN>().SetupChain(owner, damage * chainDamageMultiplier, chainDamageMultiplier, chainCurrentPercentage - chainPercentageDecrease, chainPercentageDecrease, chainedPrefab);
                chainPool.SetActive(true);
            }
            else
            {
                // A reused follow-up is only moved and re-enabled, so it keeps the values it was
                // given when it was created.
                chainPool.transform.position = transform.position;
                chainPool.SetActive(true);
            }
            
        }
        // Deactivation is delayed so the hit effect has time to play.
        Invoke("DestroyMe", delayBeforeDestroy);
    }

    private void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        // This object's tag picks the side it damages: ally projectiles hit enemy minion bodies
        // and enemy projectiles hit ally ones.
        if (gameObject.tag == "AllyProjectile")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                // A minion with no ChainHitN has not been struck recently, so it is hit and gets a
                // new tracker for this owner.
                ChainHitN _chain = other.gameObject.GetComponent<ChainHitN>();
                if (_chain == null)
                {
                    // Stopping the growth and disabling the collider before dealing damage keeps
                    // this link from taking a second target.
                    targetFound = true;
                    mySphereCollider.enabled = false;
                    gameObject.transform.position = other.transform.position;
                    other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                    other.gameObject.AddComponent<ChainHitN>().AddOwner(owner);
                    HitSomething();
                }
                else if (!_chain.CheckOwnerExist(owner))
                {
                    // Reached only when this owner is not in the tracker, so one owner's chain
                    // cannot strike the same minion twice within half a second. Another owner's
                    // chain still can.
                    targetFound = true;
                    mySphereCollider.enabled = false;
                    gameObject.transform.position = other.transform.position;
                    other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                    _chain.AddOwner(owner);
                    HitSomething();
                }
            }
        }
        else if (gameObject.tag == "EnemyProjectile")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                ChainHitN _chain = other.gameObject.GetComponent<ChainHitN>();
                if (_chain == null)
                {
                    targetFound = true;
                    mySphereCollider.enabled = false;
                    gameObject.transform.position = other.transform.position;
                    other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                    other.gameObject.AddComponent<ChainHitN>().AddOwner(owner);
                    HitSomething();
                }
                else if (!_chain.CheckOwnerExist(owner))
                {
                    targetFound = true;
                    mySphereCollider.enabled = false;
                    gameObject.transform.position = other.transform.position;
                    other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                    _chain.AddOwner(owner);
                    HitSomething();
                }
            }
        }
    }

    #endregion Behaviour Methods
}
