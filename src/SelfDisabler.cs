/*
 * StartDisable hides the object after lifeTime seconds. Disabling it earlier stops every
 * coroutine, so the pending wait is dropped and must be started again on reuse.
 */
using System.Collections;
using UnityEngine;

public class SelfDisabler : MonoBehaviour
{
    [SerializeField]
    private float lifeTime = 0.6f;
    private Coroutine selfDisableRoutine;

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void StartDisable()
    {
        selfDisableRoutine = StartCoroutine(IEnWaitAndDisableSelf());
    }

    private IEnumerator IEnWaitAndDisableSelf()
    {
        yield return new WaitForSeconds(lifeTime);
        this.gameObject.SetActive(false);
    }
}
