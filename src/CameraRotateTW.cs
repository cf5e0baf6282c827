/*
 * Orbits the camera around a target in response to touch drags, and drifts slowly in yaw once
 * input has been idle. Init captures the starting transform's pose as a cache and derives yaw and
 * pitch angles from it. LateUpdate turns those angles into a rotation and places the camera a
 * smoothed distance behind the target. StopView switches LateUpdate into a return mode that eases
 * back to the cached pose and then disables the component. StartView restores interactive control.
 */
using UnityEngine;

public class CameraRotateTW : MonoBehaviour
{
    public Transform startingTransform;
    public Transform targetObject;

    public Vector3 targetOffset;
    public float averageDistance = 5.0f;
    public float maxDistance = 20;
    public float minDistance = .6f;
    public float xSpeed = 200.0f;
    public float ySpeed = 200.0f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public int zoomSpeed = 40;
    public float panSpeed = 0.3f;
    public float zoomDampening = 5.0f;

    private float xDeg = 0.0f;
    private float yDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    private Vector3 position;

    public float rotateOnOff = 1.0f;
    private float idleTimer = 0.0f;
    private float idleSmooth = 0.0f;

    private Vector3 CachePosition;
    private Quaternion CacheRotation;
    private bool ViewMode = false;
    private float cacheXDeg;
    private float cacheYDeg;

    private void Start() { Init(); }

    /// <summary>
    /// StartView re-enables the component, so Init runs again and re-captures the starting pose
    /// before the next LateUpdate.
    /// </summary>
    private void OnEnable() { Init(); }

    public void Init()
    {
        CachePosition = startingTransform.position;
        CacheRotation = startingTransform.rotation;

        //If there is no target, create a temporary target at 'distance' from the cameras current viewpoint
        if (!targetObject)
        {
            GameObject go = new GameObject("Cam Target");
            go.transform.position = transform.position + (transform.forward * averageDistance);
            targetObject = go.transform;
        }

        currentDistance = averageDistance;
        desiredDistance = averageDistance;

        //Get the current rotation and position of the controller
        position = startingTransform.position;
        rotation = startingTransform.rotation;
        currentRotation = startingTransform.rotation;
        desiredRotation = startingTransform.rotation;

        xDeg = desiredRotation.eulerAngles.y;
        // DeltaAngle maps the 0..360 pitch to -180..180, so 350 becomes -10. Without this,
        // ClampAngle would turn a slight downward tilt into 80.
        yDeg = Mathf.DeltaAngle(0f, desiredRotation.eulerAngles.x);

        //Set the position of the rig and reset the rotation
        position = targetObject.position - ((Quaternion.Euler(yDeg, xDeg, 0) * Vector3.forward * currentDistance + targetOffset));
        cacheXDeg = xDeg;
        cacheYDeg = yDeg;
    }

    private void LateUpdate()
    {
        if (ViewMode)
        {
            // Return mode eases the angles toward the cached ones by 0.02 × zoomDampening per
            // frame. With the default of 5 that is 0.1, so a tenth of the remaining gap closes
            // each frame.
            xDeg = Mathf.Lerp(xDeg, cacheXDeg, 0.02f * zoomDampening);
            yDeg = Mathf.Lerp(yDeg, cacheYDeg, 0.02f * zoomDampening);

            yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0.0f);
            currentRotation = transform.rotation;

            rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.02f * zoomDampening * 2.0f);
            transform.rotation = rotation;

            // Within 0.01 of the cached position, the exact cached pose is restored and the
            // component switches itself off. The return also skips the distance and position
            // update below.
            if (Vector3.Distance(transform.position, CachePosition) < 0.01f)
            {
                transform.rotation = CacheRotation;
                transform.position = CachePosition;
                ViewMode = false;
                this.enabled = false;
                return;
            }
        }

        else
        {
            // The zone spans the whole screen, so every touch passes and each finger's drag adds
            // to the angles. Two fingers dragging together turn the camera twice as fast.
            Rect screenZone = new Rect(0f, 0f, Screen.width * 1f, Screen.height * 1f);
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch _touch = Input.GetTouch(i);
                if (screenZone.Contains(_touch.position))
                {
                    xDeg += _touch.deltaPosition.x * xSpeed * Time.deltaTime;
                    yDeg -= _touch.deltaPosition.y * ySpeed * Time.deltaTime;

                    yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
                    desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
                    currentRotation = transform.rotation;

                    rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.02f * zoomDampening);
                    transform.rotation = rotation;

                    idleTimer = 0;
                    idleSmooth = 0;
                }
            }

            // A held left mouse button only suppresses this idle branch; it never rotates the
            // camera.
            if (!Input.GetMouseButton(0) && Input.touchCount == 0)
            {
                // This counts frames, not seconds: with rotateOnOff at 1, the drift starts after
                // about 50 idle frames.
                idleTimer += 0.02f;

                if (idleTimer > rotateOnOff && rotateOnOff > 0)
                {
                    // The ramp grows by about half a percent per frame plus a small constant (0,
                    // then 0.0001, and so on) and is clamped at 1. At full ramp, the default
                    // xSpeed of 200 advances the yaw 0.2 degrees per frame.
                    idleSmooth += ((0.02f + idleSmooth) * (0.005f));
                    idleSmooth = Mathf.Clamp(idleSmooth, 0f, 1f);
                    xDeg += xSpeed * 0.001f * idleSmooth;
                }

                yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
                desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
                currentRotation = transform.rotation;

                rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.02f * zoomDampening * 2.0f);
                transform.rotation = rotation;
            }
        }

        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, 0.02f * zoomDampening);

        position = targetObject.position - (rotation * Vector3.forward * currentDistance + targetOffset);

        transform.position = position;
    }

    /// <summary>
    /// Wraps by only a single turn, so -370 becomes -10, while -800 becomes -440 and then clamps to
    /// min. The result always lies within min..max.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
        {
            angle += 360F;
        }

        if (angle > 360F)
        {
            angle -= 360F;
        }

        return Mathf.Clamp(angle, min, max);
    }

    public void StopView()
    {
        ViewMode = true;
        this.rotateOnOff = 0;
        // C# remainder keeps the sign, so 725 becomes 5 and -725 becomes -5. This keeps the eased
        // return from unwinding whole extra turns.
        xDeg = xDeg % 360f;
        yDeg = yDeg % 360f;
    }

    public void StartView()
    {
        this.rotateOnOff = 1;
        ViewMode = false;
        this.enabled = true;
    }

    public void Reset()
    {
        // Because StopView is followed by StartView, the component ends enabled, in interactive
        // mode, with auto-rotation on.
        StopView();

        startingTransform.position = CachePosition;
        startingTransform.rotation = CacheRotation;

        //Get the current rotation and position of the controller
        position = startingTransform.position;
        rotation = startingTransform.rotation;
        currentRotation = startingTransform.rotation;
        desiredRotation = startingTransform.rotation;

        xDeg = desiredRotation.eulerAngles.y;
        yDeg = Mathf.DeltaAngle(0f, desiredRotation.eulerAngles.x);

        //Set the position of the rig and reset the rotation
        position = targetObject.position - ((Quaternion.Euler(yDeg, xDeg, 0) * Vector3.forward * currentDistance + targetOffset));
        cacheXDeg = xDeg;
        cacheYDeg = yDeg;
        StartView();
    }
}
