/*
 * Keeps a pooled scene object alive for a set time. Spawn places and activates it and Despawn
 * deactivates it. Each activation with a positive lifeTime starts a timer that deactivates it
 * after lifeTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    [SerializeField] private float lifeTime;

    private Coroutine selfDespawnRoutine;

    private void OnEnable()
    {
        // Zero or negative lifeTime leaves the object active until Despawn is called.
        if (lifeTime > 0)
            selfDespawnRoutine = StartCoroutine(IEnWaitAndDisableSelf());
    }

    private void OnDisable()
    {
        if (selfDespawnRoutine != null)
            StopCoroutine(selfDespawnRoutine);
    }

    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        transform.position = _position;
        transform.rotation = _rotation;
        gameObject.SetActive(true);
    }

    public void Despawn()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator IEnWaitAndDisableSelf()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
}
