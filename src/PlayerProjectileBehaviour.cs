using UnityEngine;

/// <summary>
/// Player projectile that homes on a minion and accelerates. If the target dies it heads for a
/// random boss position and is blocked there.
/// </summary>
public class PlayerProjectileBehaviour : ProjectileBehaviour
{
    public MinionBehaviour targetBehaviour { get; set; }

    float actualSpeed;

    [SerializeField]
    float acceleration = 0.1f;

    [SerializeField]
    float turningTorge = 60f;


    void Start()
    {
        // Also reset on every spawn, because pooled projectiles keep the speed they had built up.
        actualSpeed = speed;

        onSpawn += OnProjectileSpawn;

        onDeSpawn += OnProjectileDespawn;
    }

    void Update()
    {
        if (!startMove)
            return;

        //Check if there is a target, if not move towards to the estimated position target, 
        //if target dies, then move towards the estimated position
        Vector3 dirToMove = Vector3.zero;
        if (targetBehaviour != null)
        {
            dirToMove = (targetBehaviour.transform.position - transform.position).normalized;
        }
        else
        {
            dirToMove = (target - transform.position).normalized;
        }

        //Change the projectile's rotation to face the target, make sure it is a smooth transition
        Quaternion lookAtRotation = Quaternion.LookRotation(dirToMove);
        // The turn amount is turningTorge times the frame time, so at 60 and 60 fps the factor is
        // 1 and it turns almost at once.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, turningTorge * Time.deltaTime);

        //If it is near the target, lock rotation towards the target
        Vector3 distanceDirection = targetBehaviour == null ? target : targetBehaviour.transform.position;
        // Within 3 units it faces the target outright so it cannot orbit it.
        if (Vector3.Distance(distanceDirection, transform.position) <= 3f)
            transform.rotation = Quaternion.LookRotation(dirToMove);

        //Move forward
        transform.position += transform.forward * actualSpeed * Time.deltaTime;

        //Increase the projectile's speed to make it look like it is accelerating
        actualSpeed += acceleration * Time.deltaTime;

        //If target dies during moving, then move towards the estimated position
        if (targetBehaviour != null && !targetBehaviour.alive)
        {
            // The retarget happens after the move, so the new heading takes effect on the next
            // frame.
            target = MinionSpawner.singleton.GetRandomBossPos();
            targetBehaviour = null;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (targetBehaviour != null)
        {
            if (collider == targetBehaviour.GetComponent<Collider>())
            {
                // Damage returned by the minion for being touched is applied to the player.
                PlayerStat.instance.ReduceHP((int)collider.GetComponent<MinionBehaviour>().ReceiveTouchDamage());
                DeSpawn();
            }
        }
        else
        {
            if (collider.CompareTag("Boss"))
            {
                collider.GetComponent<BossBehaviour>().ShowBlock();
                DeSpawn();
            }
        }
    }

    void OnProjectileSpawn()
    {
        actualSpeed = speed;
    }

    void OnProjectileDespawn()
    {
        // Cleared on despawn so a reused projectile does not chase an old target.
        targetBehaviour = null;
    }
}
