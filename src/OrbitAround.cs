/*
 * Circles this object around orbitTarget about world up at rotateSpeed degrees per second.
 */
using UnityEngine;

public class OrbitAround : MonoBehaviour
{
    public Transform orbitTarget;
    public float rotateSpeed;

    void Update()
    {
        transform.RotateAround(orbitTarget.position, Vector3.up, rotateSpeed * Time.deltaTime);
    }
}
