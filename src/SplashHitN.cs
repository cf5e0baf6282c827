/*
 * Marker that removes itself 0.25 seconds after it starts.
 */
using UnityEngine;

public class SplashHitN : MonoBehaviour
{
    private void Start()
    {
        Invoke("DestroyThisComponent", .25f);
    }

    void DestroyThisComponent()
    {
        Destroy(this);
    }
}
