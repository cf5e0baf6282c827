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

        // Reference direction for tilt; x is zeroed so angles are measured only in the y-z plane,
        // the plane that rotation about Vector3.right moves through.
        initialVector = cameraCenter.position - cameraRotateCore.position;
        initialVector.x = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        // Only a single-finger drag rotates; two or more touches are ignored.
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

        cameraTransform.position = Vector3.Lerp(cameraTransform.position, cameraRotateCore.position, 2 * Time.deltaTime);

        // Lerp only approaches the target, so the camera snaps once within 5 units to end the
        // glide.
        if (Vector3.Distance(cameraTransform.position, cameraRotateCore.position) <= 5f)
        {
            cameraTransform.position = cameraRotateCore.position;
        }
    }

    private void RotateCamera(Vector2 _rotation)
    {
        float _degreeX = _rotation.x * rotateRate * Time.deltaTime;
        float _degreeY = _rotation.y * rotateRate * Time.deltaTime;

        // Only the larger swipe axis is applied, so one drag never both tilts and spins.
        if (Mathf.Abs(_degreeY) > Mathf.Abs(_degreeX))
        {
            Vector3 _currentVector = ((cameraCenter).transform.position - ((cameraRotateCore)).transform.position);
            _currentVector.x = 0;
            // Vector3.Angle is unsigned (0 to 180); the sign of the cross product's x gives the
            // direction.
            float _angle = Vector3.Angle(initialVector, _currentVector) * (Vector3.Cross(initialVector, _currentVector).x > 0 ? 1 : -1);

            // Clamp the total tilt, then turn only the remainder: at 28 degrees with a 5 degree
            // step and max 30, the turn is 2 degrees.
            float _fixedAngle = Mathf.Clamp(_angle + _degreeY, -maxYRotateAngle, maxYRotateAngle);

            _degreeY = _fixedAngle - _angle;

            cameraRotateCore.RotateAround(cameraCenter.position, Vector3.right, _degreeY);
        }

        else
        {
            cameraRotateCore.RotateAround(cameraCenter.position, Vector3.up, _degreeX);
        }
    }
}
