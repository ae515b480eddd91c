/*
 * Drives a camera that first follows a spline path while looking at a target, then lets the player
 * orbit it around that target by dragging and eases it back to its starting pose on release. Init
 * parents the camera, mirrors its start pose, scales and starts the path, and enters the
 * initial-rotation state. LateUpdate treats the path as ended when the camera stops moving; it
 * then snaps to the start pose, fires the callback and switches to live rotation. myTransform and
 * lookAtTarget are set only by Init.
 */
using System;
using UnityEngine;

public class CameraLocalController : MonoBehaviour
{
    public Vector3 startingPos;
    public Vector3 startingEulerAngles;
    public float speed;
    public bool isRotationInverted;

    /// <summary>
    /// The state stays kNone until Init runs, so LateUpdate does nothing before then.
    /// </summary>
    private CameraState myState = CameraState.kNone;
    private Transform lookAtTarget;
    private Action OnCameraRotationComplete;
    private Transform myTransform;
    private bool shouldRevert;
    private Vector3 myLastPos;

    enum CameraState
    {
        kInitialRotation,
        kLiveRotation,
        kNone
    }

    void LateUpdate()
    {
        if (myState == CameraState.kInitialRotation)
        {
            myTransform.LookAt(lookAtTarget);

            // The path counts as finished on the first frame the camera has not moved since the
            // previous one. myLastPos starts at (-1,-1,-1) so the very first frame is not mistaken
            // for a stop.
            if (myTransform.position == myLastPos)
            {
                OnCameraInitialRotationComplete();
            }

            myLastPos = myTransform.position;
        }
        else if (myState == CameraState.kLiveRotation)
        {
            // On touch devices only a single-finger move rotates the camera. With zero fingers or
            // several fingers, the camera eases back toward its start pose.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Moved && CanControlCamera())
                    {
                        // Touch deltas are scaled by 0.1 before the shared factor of 20, so a
                        // 10-pixel drag turns the camera by 20 degrees times speed.
                        RotateCamera(touch.deltaPosition.x * 0.1f, touch.deltaPosition.y * 0.1f, true);
                    }
                }
                else if (shouldRevert)
                {
                    RevertCamera();
                }
            }
            else if (Input.GetMouseButton(0) && CanControlCamera())
            {
                RotateCamera(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), false);
            }
            else if (shouldRevert)
            {
                RevertCamera();
            }
        }
    }

    void RotateCamera(float xVal, float yVal, bool touch)
    {
        Vector3 verticalAxis = Vector3.zero;
        Vector3 horizontalAxis = Vector3.zero;
        Vector3 pivot = lookAtTarget.position;

        if (touch == true)
        {
            verticalAxis = Vector3.down;
            horizontalAxis = Vector3.left;

            if (isRotationInverted == true)
            {
                verticalAxis = Vector3.up;
                horizontalAxis = Vector3.right;
            }
        }
        else
        {
            verticalAxis = Vector3.up;
            horizontalAxis = Vector3.right;

            if (isRotationInverted == true)
            {
                verticalAxis = Vector3.down;
                horizontalAxis = Vector3.left;
            }
        }
        
        xVal *= 20.0f;
        yVal *= 20.0f;

        // The camera rotates around a vertical axis through the target by xVal × speed degrees.
        // For example, a mouse X of 0.5 and a speed of 2 give 0.5 × 20 × 2 = 20 degrees.
        myTransform.RotateAround(pivot, verticalAxis, xVal * speed);

        // This marks that the camera has left its start pose, so the next frame without input
        // eases it back.
        shouldRevert = true;
    }

    void RevertCamera()
    {
        //handle rotation
        var desiredPos = startingPos;
        // Each frame covers 3 × deltaTime of the remaining distance, so the motion slows as it
        // nears the start pose. Reverting ends once the position is within 0.05 units, whatever
        // the rotation.
        myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, desiredPos, Time.deltaTime * 3f);

        var desiredEulerAngles = startingEulerAngles;
        myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(desiredEulerAngles), Time.deltaTime * 3f);

        var distance = Vector3.Distance(myTransform.localPosition, desiredPos);

        if (distance < 0.05f)
        {
            shouldRevert = false;
        }
    }

    bool CanControlCamera()
    {
        // Camera drags are ignored while another control is in use or while the game is not
        // active.
        return !GameController.SharedController().IsUsingControl
            && GameController.SharedController().IsGameActive;
    }

    void OnCameraInitialRotationComplete()
    {
        myState = CameraState.kLiveRotation;
        var splineMove = GetComponent<SWS.splineMove>();
        splineMove.Stop();
        // The camera snaps to the exact start pose, which is also the pose RevertCamera returns
        // to.
        myTransform.localPosition = startingPos;
        myTransform.localEulerAngles = startingEulerAngles;

        if (OnCameraRotationComplete != null)
        {
            OnCameraRotationComplete();
        }
    }

    public void Init(Transform parentTransform, Transform lookAtTarget, float pathScale, Action OnCameraRotationComplete)
    {
        myTransform = transform;
        myTransform.SetParent(parentTransform);

        // The first pose mirrors the start pose: z is negated and the yaw is turned by -180. For
        // example, a start of (0,3,-8) at yaw 0 begins at (0,3,8) with yaw -180.
        var pos = startingPos;
        pos.z *= -1;
        var eulerAngles = startingEulerAngles;
        eulerAngles.y -= 180;
        myTransform.localPosition = pos;
        myTransform.localEulerAngles = eulerAngles;

        var pathManager = GetComponentInChildren<SWS.PathManager>();

        if (pathManager)
        {
            pathManager.transform.localScale = new Vector3(1, 1, pathScale);
            // The path is stretched along z by pathScale and moved up to the parent's parent, so
            // it no longer moves with the camera it drives.
            pathManager.transform.SetParent(parentTransform.parent);
        }

        myLastPos = Vector3.one * -1;

        var splineMove = GetComponent<SWS.splineMove>();
        // The spline speed is multiplied by the same pathScale applied to the path's z scale.
        splineMove.speed *= pathScale;
        splineMove.StartMove();

        this.lookAtTarget = lookAtTarget;

        myState = CameraState.kInitialRotation;

        this.OnCameraRotationComplete = OnCameraRotationComplete;
    }
}
