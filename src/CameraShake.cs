/*
 * Shakes camTransform while shakeDuration is positive. Each frame offsets it at random, by up to
 * shakeAmount, around the local position stored in OnEnable, and counts the duration down by frame
 * time times decreaseFactor; at zero it snaps back.
 */
using UnityEngine;

#region CameraShake

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;
    private Vector3 originalPos;
    public float shakeDuration = 0f;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    private void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    private void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    private void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}

#endregion CameraShake
