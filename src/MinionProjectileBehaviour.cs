/*
 * A minion's projectile whose isFriendly flag picks the hostile tags: "Enemy" and "Boss" when set,
 * "Troop" and "Player" otherwise. Touching a hostile collider damages it, or every hostile
 * collider within splashRadius, and then despawns. Whatever minions and the player return from
 * their damage calls is fed back into owner.ReceiveDamage.
 */
using UnityEngine;

public class MinionProjectileBehaviour : ProjectileBehaviour
{
    public MinionBehaviour owner { get; set; }

    [SerializeField]
    bool isFriendly;

    [SerializeField]
    bool doSplashDamage;

    [SerializeField]
    float splashRadius;

    void OnTriggerEnter(Collider _collider)
    {
        string minionTag = isFriendly ? "Enemy" : "Troop";
        string bossTag = isFriendly ? "Boss" : "Player";

        if (doSplashDamage)
        {
            // A splash shot bursts only on touching a hostile collider; anything else leaves it
            // flying.
            if (_collider.CompareTag(minionTag) || _collider.CompareTag(bossTag))
            {
                Collider[] charactersInRange = Physics.OverlapSphere(transform.position, splashRadius);

                for (int i = 0; i < charactersInRange.Length; i++)
                {
                    if (charactersInRange[i].CompareTag(minionTag))
                    {
                        owner.ReceiveDamage(((int)charactersInRange[i].GetComponent<MinionBehaviour>().ReceiveDamage(false, damage)));
                    }
                    else if (charactersInRange[i].CompareTag(bossTag))
                    {
                        if (isFriendly)
                        {
                            charactersInRange[i].GetComponent<BossBehaviour>().TakeDamage(damage);
                        }
                        else
                        {
                            // A "Player" tag routes the hit to PlayerStat rather than to the
                            // collider; ReduceHP returns damage times its attack return fraction,
                            // e.g. 40 × 0.25 = 10.
                            owner.ReceiveDamage((int)PlayerStat.instance.ReduceHP(false, damage));
                        }
                    }
                }

                // Despawn comes after the whole sphere is processed, so one burst hits each
                // collider in range once.
                DeSpawn();
            }
        }
        else
        {
            if (_collider.CompareTag(minionTag))
            {
                owner.ReceiveDamage(((int)_collider.GetComponent<MinionBehaviour>().ReceiveDamage(false, damage)));
                DeSpawn();
            }
            else if (_collider.CompareTag(bossTag))
            {
                if (isFriendly)
                {
                    _collider.GetComponent<BossBehaviour>().TakeDamage(damage);
                }
                else
                {
                    owner.ReceiveDamage((int)PlayerStat.instance.ReduceHP(false, damage));
                }

                DeSpawn();
            }
        }
    }
}
