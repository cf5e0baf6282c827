/*
 * Drives a pooled projectile from spawn to despawn. Each Spawn overload places and activates it,
 * creates its hit effect on first use and, with a positive lifeTime, starts a countdown. Only the
 * overload with a target sets startMove, so only those projectiles move in Update. DeSpawn can be
 * reached by range, countdown, leaving camera view or a direct call. It stops the countdown, shows
 * the hit effect where the projectile is and deactivates it, which lets a pool reuse it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProjectileBehaviour : MonoBehaviour
{
    /// <summary>
    /// Pools treat an inactive instance as free to spawn again.
    /// </summary>
    public bool isActive
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    public Vector3 target { get; set; }
    public float maxDistance { get; set; }
    public int damage { get; set; }

    [Tooltip("Insert 0 for object that won't auto destroy")]
    [SerializeField] private float lifeTime;
    [SerializeField] protected float speed;
    [SerializeField] private SelfDisabler hitEffectPrefabs;

    protected bool startMove;
    protected SelfDisabler hitEffect;
    private Coroutine deSpawnRoutine;

    private float deSpawnTimer;
    private Vector3 startPosition;

    protected delegate void OnSpawn();
    /// <summary>
    /// Both hooks start as empty delegates, so subclasses can add to them and the calls need no
    /// null check.
    /// </summary>
    protected OnSpawn onSpawn = () => { };

    protected delegate void OnDeSpawn();
    protected OnDeSpawn onDeSpawn = () => { };

    protected void Update()
    {
        if (!startMove)
            return;

        // Range is the straight-line distance from startPosition, checked before each movement
        // step.
        if (Vector3.Distance(transform.position, startPosition) >= maxDistance)
        {
            DeSpawn();
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }

    public void OnBecameInvisible()
    {
        if (gameObject.activeInHierarchy)
        {
            DeSpawn();
        }
    }

    public void Spawn()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (hitEffect == null)
        {
            // The hit effect is created once per projectile and kept inactive until DeSpawn shows
            // it. DeSpawn therefore needs at least one Spawn call first.
            hitEffect = Instantiate(hitEffectPrefabs).GetComponent<SelfDisabler>();
            hitEffect.gameObject.SetActive(false);
        }

        onSpawn();

        if (lifeTime > 0)
        {
            deSpawnTimer = lifeTime;
            deSpawnRoutine = StartCoroutine(IEnStartSelfDestroy());
        }
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        if (hitEffect == null)
        {
            hitEffect = Instantiate(hitEffectPrefabs).GetComponent<SelfDisabler>();
            hitEffect.gameObject.SetActive(false);
        }

        startPosition = _position;
        transform.position = _position;
        transform.rotation = _rotation;

        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        onSpawn();

        if (lifeTime > 0)
        {
            deSpawnTimer = lifeTime;
            deSpawnRoutine = StartCoroutine(IEnStartSelfDestroy());
        }
    }

    public void Spawn(Vector3 _position, Quaternion _rotation, Vector3 _target, float _maxDistance, int _damage)
    {
        target = _target;
        startPosition = _position;
        maxDistance = _maxDistance;
        damage = _damage;

        if (hitEffect == null)
        {
            hitEffect = Instantiate(hitEffectPrefabs).GetComponent<SelfDisabler>();
            hitEffect.gameObject.SetActive(false);
        }

        transform.position = _position;
        transform.rotation = _rotation;

        onSpawn();

        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        if (lifeTime > 0)
        {
            deSpawnTimer = lifeTime;
            deSpawnRoutine = StartCoroutine(IEnStartSelfDestroy());
        }

        // Set last, after target, range and start position are in place.
        startMove = true;
    }

    public void DeSpawn()
    {
        startMove = false;

        onDeSpawn();

        if (deSpawnRoutine != null)
        {
            StopCoroutine(deSpawnRoutine);
            deSpawnRoutine = null;
        }

        // The effect copies the projectile's final pose before the projectile itself is
        // deactivated.
        hitEffect.transform.position = transform.position;
        hitEffect.transform.rotation = transform.rotation;
        hitEffect.gameObject.SetActive(true);
        hitEffect.StartDisable();
        gameObject.SetActive(false);
    }

    public void RefreshLifeTime()
    {
        // Resets the countdown to the full lifeTime. The running coroutine reads deSpawnTimer each
        // frame, so this takes effect at once.
        deSpawnTimer = lifeTime;
    }

    public void ExtendLifeTime(float _extendedTime)
    {
        // Example: with lifeTime 3, the timer reads 1 after 2 s. Extending by 2 leaves 3 s more
        // before DeSpawn.
        deSpawnTimer += _extendedTime;
    }

    private IEnumerator IEnStartSelfDestroy()
    {
        while (deSpawnTimer > 0)
        {
            deSpawnTimer -= Time.deltaTime;
            yield return null;
        }
        DeSpawn();
    }
}
