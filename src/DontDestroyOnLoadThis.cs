/*
 * Keeps its GameObject across scene loads, but only when it is a root object.
 */
using UnityEngine;

public class DontDestroyOnLoadThis : MonoBehaviour
{
    void Awake()
    {
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
