/*
 * Base for pooled UI elements. Awake caches the RectTransform, and Spawn sets the anchored
 * position and then activates the object. Each activation with a positive lifeTime starts a timer
 * that despawns it after lifeTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIPoolObject : MonoBehaviour
{
    public RectTransform rectTransform { get; set; }

    [SerializeField] private float lifeTime;

    private Coroutine selfDespawnRoutine;

    protected void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        // Zero or negative lifeTime leaves the element active until Despawn is called.
        if (lifeTime > 0)
            selfDespawnRoutine = StartCoroutine(IEnStartSelfDespawn());
    }

    private void OnDisable()
    {
        if (selfDespawnRoutine != null)
            StopCoroutine(selfDespawnRoutine);
    }

    public void Spawn(Vector2 _position)
    {
        rectTransform.anchoredPosition = _position;
        gameObject.SetActive(true);
    }

    public void Despawn()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator IEnStartSelfDespawn()
    {
        yield return new WaitForSeconds(lifeTime);
        Despawn();
    }
}
