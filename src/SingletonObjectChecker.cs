/*
 * Keeps the first copy across scene loads and destroys later copies; a destroyed first copy counts
 * as absent.
 */
using UnityEngine;

public class SingletonObjectChecker : MonoBehaviour
{
    private static SingletonObjectChecker instance;
    private void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
