/*
 * World-space bar that turns toward the main camera each frame while keeping its starting yaw,
 * with setters for the hp, shield and lifetime fill images.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinionHealthBarN : MonoBehaviour
{
    [SerializeField]
    private Image hpBarFiling;
    [SerializeField]
    private Image shieldBarFiling;
    [SerializeField]
    private Image lifetimeBarFiling;

    private Transform cameraTransform;
    private float initialEulerY;

    void Start()
    {
        cameraTransform = Camera.main.transform;
        initialEulerY = transform.eulerAngles.y;
    }

    void Update()
    {
        // LookAt faces the camera, then the yaw is reset to its Start value so the bar only tilts
        // about x and z.
        transform.LookAt(cameraTransform);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, initialEulerY, transform.eulerAngles.z);
    }

    /// <summary>
    /// Takes a 0 to 1 fraction; Image.fillAmount clamps values outside that range.
    /// </summary>
    public void SetFiling(float _filing)
    {
        hpBarFiling.fillAmount = _filing;
    }

    public void SetShieldFiling(float _filing)
    {
        shieldBarFiling.fillAmount = _filing;
    }

    public void SetLifetimeFiling(float _filing)
    {
        lifetimeBarFiling.fillAmount = _filing;
    }
}
