/*
 * Rotates a camera pivot around a centre point from single-finger drags and makes the camera trail
 * after the pivot. Update passes each moved touch to RotateCamera, which either spins the pivot
 * horizontally or tilts it within a clamped range. LateUpdate then pulls the camera toward the
 * pivot's position.
 */
using UnityEngine;

public class CameraRotater : MonoBehaviour
{
    [SerializeField] private Transform cameraCenter;
    [SerializeField] private Transform cameraRotateCore;
    [SerializeField] private Transform cameraTransform;

    [SerializeField] private float rotateRate = 10f;
    [SerializeField] private float minYRotateAngle = -10f;
    [SerializeField] private float maxYRotateAngle = 30f;

    private Vector3 initialVector;

    // Use this for initialization
    private void Start()
    {
        cameraTransform.LookAt(cameraCenter);
        cameraRotateCore.LookAt(cameraCenter);

        // Reference direction for tilt; tilt is measured as the change in elevation from it,
        // which stays valid whatever the horizontal spin.
        initialVector = cameraCenter.position - cameraRotateCore.position;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch _touch = Input.GetTouch(0);
            if (_touch.phase == TouchPhase.Moved)
            {
                RotateCamera(_touch.deltaPosition);
            }
        }
    }

    private void LateUpdate()
    {
        //카메라 리턴
        if (cameraTransform.position == cameraRotateCore.position)
        {
            return;
        }

        // The camera covers twice deltaTime of the remaining gap each frame and snaps once within
        // 5 units. The follow therefore ends exactly on the pivot, and the early return takes
        // over.
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, cameraRotateCore.position, 2 * Time.deltaTime);

        if (Vector3.Distance(cameraTransform.position, cameraRotateCore.position) <= 5f)
        {
            cameraTransform.position = cameraRotateCore.position;
        }
    }

    private void RotateCamera(Vector2 _rotation)
    {
        float _degreeX = _rotation.x * rotateRate * Time.deltaTime;
        float _degreeY = _rotation.y * rotateRate * Time.deltaTime;

        // Only the dominant drag axis acts each frame: a mostly vertical drag tilts, and anything
        // else spins about world up.
        if (Mathf.Abs(_degreeY) > Mathf.Abs(_degreeX))
        {
            Vector3 _currentVector = ((cameraCenter).transform.position - ((cameraRotateCore)).transform.position);
            // Signed tilt: positive when the camera has risen above the reference direction.
            float _angle = Elevation(initialVector) - Elevation(_currentVector);

            float _fixedAngle = Mathf.Clamp(_angle + _degreeY, minYRotateAngle, maxYRotateAngle);

            // The step is cut to whatever keeps the tilt in range. At 25 degrees with a 10-degree
            // step and a maximum of 30, the pivot tilts only 5.
            _degreeY = _fixedAngle - _angle;

            cameraRotateCore.RotateAround(cameraCenter.position, cameraRotateCore.right, _degreeY);
        }

        else
        {
            cameraRotateCore.RotateAround(cameraCenter.position, Vector3.up, _degreeX);
        }
    }

    private static float Elevation(Vector3 _vector)
    {
        // Returns the angle above the horizontal plane in degrees, from height over horizontal
        // length; for example, (0, 1, 1) gives 45.
        return Mathf.Atan2(_vector.y, new Vector2(_vector.x, _vector.z).magnitude) * Mathf.Rad2Deg;
    }
}
