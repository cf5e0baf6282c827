/*
 * Deactivates its GameObject timeTillDisable seconds after Start, or, when onEnable is true, after
 * every enable instead.
 */
using UnityEngine;

public class TimedObjectDisabler : MonoBehaviour
{
    public bool onEnable;
    public float timeTillDisable;

    // Start is called before the first frame update
    void Start()
    {
        if (!onEnable)
            Invoke("DisableObject", timeTillDisable);
    }

    private void OnEnable()
    {
        if (onEnable)
            Invoke("DisableObject", timeTillDisable);
    }

    void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
