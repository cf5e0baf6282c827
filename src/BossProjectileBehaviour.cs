/*
 * A boss's shot at one minion, despawned once that minion dies and acting only when it touches
 * that minion's collider. The hit damages the target alone or, with doSplashDamage, every
 * "Troop"-tagged collider within splashRadius, and each value ReceiveDamage returns goes to
 * owner.TakeDamage.
 */
using UnityEngine;

public class BossProjectileBehaviour : ProjectileBehaviour
{
    public BossBehaviour owner { get; set; }

    public MinionBehaviour targetBehaviour { get; set; }

    [SerializeField]
    bool doSplashDamage;

    [SerializeField]
    float maxRange = 12f;

    [SerializeField]
    float splashRadius = 4f;

    Vector3 startingPos = Vector3.zero;

    void Start()
    {
        onSpawn += OnProjectileSpawn;
    }

    void Update()
    {
        base.Update();

        // targetBehaviour must be set before the first frame, because it is read here with no null
        // check.
        if (!targetBehaviour.alive)
            DeSpawn();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider == targetBehaviour.GetComponent<Collider>())
        {
            if (doSplashDamage)
            {
                Collider[] troopsHit = Physics.OverlapSphere(transform.position, splashRadius);

                foreach (Collider troopHit in troopsHit)
                {
                    if (troopHit.CompareTag("Troop"))
                    {
                        // The splash sphere can include the target itself, which is then damaged
                        // like any other troop in range.
                        owner.TakeDamage((int)troopHit.GetComponent<MinionBehaviour>().ReceiveDamage(false, damage));
                    }
                }
            }
            else
            {
                owner.TakeDamage((int)collider.GetComponent<MinionBehaviour>().ReceiveDamage(false, damage));
            }

            DeSpawn();
        }
    }

    void OnProjectileSpawn()
    {
        startingPos = transform.position;
    }
}
