/*
 * Controls a pooled skill effect. Spawn places and activates it, Update moves it forward while
 * isMoving is set, and Despawn or a self-destroy timer deactivates it. Every deactivation runs
 * OnDisable, which stops any pending timer, invokes the remove-effect event and detaches the
 * object from its parent. Effects applied with ApplySkillEffect are therefore undone however the
 * object is switched off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SummonerSkillBehaviour : MonoBehaviour
{
    public GameObject targetObject = null;
    public float moveSpeed;
    public ParticleSystem[] projectileParticles = null;
    public ParticleSystem[] hitMinionDespawnParticles = null;
    public ParticleSystem[] hitBossDespawnParticles = null;
    public ParticleSystem[] allDespawnParticles = null;

    [SerializeField]
    private UnityEvent SkillEffectApply = null;
    [SerializeField]
    private UnityEvent SkillEffectRemove = null;

    private Coroutine selfDestroyRoutine = null;

    public SummonerSkill skill { get; set; }
    public Vector3 targetPosition { get; set; }
    public bool skillCasted { get; set; } = false;
    public bool isMoving { get; set; } = false;

    private void OnDisable()
    {
        if (selfDestroyRoutine != null)
            StopCoroutine(selfDestroyRoutine);

        RemoveSkillEffect();
        transform.parent = null;
    }

    private void Update()
    {
        if (!isMoving)
            return;
        
        // Movement follows the facing set by Spawn or LookAtTargetPosition, scaled by frame time
        // so moveSpeed is in units per second.
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        transform.position = _position;
        transform.rotation = _rotation;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The lifetime overload deactivates the object after _lifeTime seconds through the same path
    /// as Despawn.
    /// </summary>
    public void Spawn(Vector3 _position, Quaternion _rotation, float _lifeTime)
    {
        transform.position = _position;
        transform.rotation = _rotation;
        gameObject.SetActive(true);
        selfDestroyRoutine = StartCoroutine(IEnSelfDestroy(_lifeTime));
    }

    public void LookAtTargetPosition()
    {
        // The target is flattened to the object's own height so it turns only around the vertical
        // axis.
        transform.LookAt(new Vector3(targetPosition.x, transform.position.y, targetPosition.z));
    }

    public void Despawn()
    {
        transform.parent = null;
        targetObject = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the shared and the boss- or minion-specific hit particles and stops the travelling
    /// particles. It waits one second before deactivating so the hit particles can be seen.
    /// </summary>
    public void Despawn(bool _skillHitBoss)
    {
        transform.parent = null;
        targetObject = null;
        for (int i = 0; i < allDespawnParticles.Length; i++)
        {
            allDespawnParticles[i].Play();
        }
        for (int i = 0; i < projectileParticles.Length; i++)
        {
            projectileParticles[i].Stop();
        }
        if (_skillHitBoss)
        {
            for (int i = 0; i < hitBossDespawnParticles.Length; i++)
            {
                hitBossDespawnParticles[i].Play();
            }
        }
        else
        {
            for (int i = 0; i < hitMinionDespawnParticles.Length; i++)
            {
                hitMinionDespawnParticles[i].Play();
            }
        }
        StartCoroutine(IEnDelayDeactivate(1f));
    }

    public void StartSelfDestroy(float _time)
    {
        selfDestroyRoutine = StartCoroutine(IEnSelfDestroy(_time));
    }

    public void StartSelfDestroyWhenParticleFinish()
    {
        // Uses the duration of the ParticleSystem on this same object as the timer length.
        selfDestroyRoutine = StartCoroutine(IEnSelfDestroy(GetComponent<ParticleSystem>().main.duration));
    }

    public void ApplySkillEffect()
    {
        SkillEffectApply.Invoke();
    }

    public void RemoveSkillEffect()
    {
        SkillEffectRemove.Invoke();
    }

    private IEnumerator IEnDelayDeactivate(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        gameObject.SetActive(false);
    }

    private IEnumerator IEnSelfDestroy(float _time)
    {
        yield return new WaitForSeconds(_time);
        Despawn();
    }
}
