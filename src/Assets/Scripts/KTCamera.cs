/*
 * Drives a camera that first glides from where it was placed to a resting pose, then keeps a fixed
 * local offset from a target, lets the player orbit the target with a mouse drag or one-finger
 * swipe, and eases back once input stops. LateUpdate advances the intro glide through GetToRotate
 * until DisableStartingRotation snaps to targetPos/targetRotation and enters the back state.
 * SwitchCamera then toggles between the back and top poses through a rotating state that
 * ChangeCameraAngles advances each frame. SetUpDiffs records the camera-minus-target offsets that
 * RevertCamera returns to, so it is re-run whenever a new resting pose is reached. After
 * SetupForRagdoll the camera instead follows a ragdoll's world position every frame.
 */
using UnityEngine;

public class KTCamera : MonoBehaviour
{
    public Transform target;
    public float speed;
    /// <summary>
    /// Set by a drag in RotateCamera and cleared by RevertCamera once the camera is within 0.05 of
    /// its rest offset; while it is true and input has stopped, the camera eases back.
    /// </summary>
    private bool shouldRevert = false;
    [HideInInspector]
    public bool startingRotation = false;
    /// <summary>
    /// When set, drags orbit around targetTransform instead of target.
    /// </summary>
    public bool changeZPos = false;
    /// <summary>
    /// Set by SetupForRagdoll; from then on every LateUpdate places the camera relative to the
    /// ragdoll.
    /// </summary>
    private bool isIndependent;
    private bool shouldChangeZPos;

    /// <summary>
    /// Local-space poses: the back pose (targetPos/targetRotation) is also where the intro glide
    /// ends, and the top pose is reached through SwitchCamera.
    /// </summary>
    public Vector3 targetPos, targetRotation, topTargetPos, topTargetRotation;
    public Transform targetTransform;

    private Constants.CameraState state, targetState;
    private Transform ragdoll;
    /// <summary>
    /// posDiff and angleDiff are camera-minus-target in local space; rPosDiff is
    /// camera-minus-ragdoll in world space.
    /// </summary>
    private Vector3 posDiff = Vector3.zero, angleDiff = Vector3.zero, rPosDiff = Vector3.zero;
    private Transform myTransform;

    // Use this for initialization
    void Start ()
    {
        state = Constants.CameraState.kCameraStarting;
        startingRotation = true;
        myTransform = this.transform;

        SetUpDiffs();
        SetMinMaxPositions();
    }

    void SetUpDiffs()
    {
        // Example: a target at (0,0,0) and a camera at (0,5,-10) give posDiff (0,5,-10), which
        // RevertCamera adds back onto the target's current position.
        posDiff = new Vector3(myTransform.localPosition.x - target.localPosition.x, myTransform.localPosition.y - target.localPosition.y, myTransform.localPosition.z - target.localPosition.z);
        angleDiff = new Vector3(myTransform.localEulerAngles.x - target.localEulerAngles.x, myTransform.localEulerAngles.y - target.localEulerAngles.y, myTransform.localEulerAngles.z - target.localEulerAngles.z);
    }

    public void DisableStartingRotation()
    {
        // Re-read here so the method also works if it is called before Start has cached the
        // transform.
        myTransform = this.transform;
        myTransform.localEulerAngles = targetRotation;
        myTransform.localPosition = targetPos;
        startingRotation = false;
        SetUpDiffs();
        SetMinMaxPositions();
        // The player is told the intro is finished only after the pose is snapped and the offsets
        // are recorded.
        GameController.SharedController().player.CameraRotationComplete();
        state = Constants.CameraState.kCameraBack;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(target == null)
        {
            return;
        }

        // GetToRotate returns false in every branch, so this call only advances the intro;
        // CheckForLiveRotation guards itself with startingRotation.
        if (!GetToRotate())
        {
            if(state == Constants.CameraState.kCameraBack || state == Constants.CameraState.kCameraTop)
            {
                CheckForLiveRotation();
            }
        }

        if (state == Constants.CameraState.kCameraRotating)
        {
            ChangeCameraAngles();
        }

        // Ragdoll tracking comes last, so once active it overrides any position set above in the
        // same frame.
        CheckForRagdollMovement();
    }

    bool GetToRotate()
    {
        bool toReturn = false;
        if(startingRotation)
        {
            // Each frame covers a deltaTime share of the remaining distance, about 1/60 at 60 fps,
            // so the glide slows as it nears targetPos.
            myTransform.localPosition = Vector3.Slerp(myTransform.localPosition, targetPos, Time.deltaTime * 1f);
            float distFromTarget = Vector3.Distance(targetPos, myTransform.localPosition);
            // Rotation only starts blending within the last 25 units, and the intro ends once the
            // camera is within 0.1.
            if(distFromTarget <= 25f)
            {
                myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, Quaternion.Euler(targetRotation), Time.deltaTime * 1f);
                if(distFromTarget < 0.1f)
                {
                    toReturn = false;
                    DisableStartingRotation();
                }
                else
                {
                    toReturn = false;
                }
                // Within 1 unit the look-at component and the spline path container are switched
                // off, so they stop competing with the position and rotation set here.
                if (distFromTarget < 1f && GetComponent<CameraLookAt>() && GetComponent<CameraLookAt>().enabled)
                {
                    GetComponent<SWS.splineMove>().pathContainer.gameObject.SetActive(false);
                    GetComponent<CameraLookAt>().enabled = false;
                }
            }
            else
            {
                toReturn = false;
            }
        }

        return toReturn;
    }

    void CheckForPreDefinedRotation()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            myTransform.RotateAround(target.position, Vector3.down, 2.5f);
        }
        else
        {
            myTransform.RotateAround(target.position, Vector3.down, 1f);
        }
    }

    void CheckForLiveRotation()
    {
        if (startingRotation)
        {
            return;
        }
        // The desktop and mobile paths differ only in their input: mouse button 0 with Mouse X, or
        // a single moving touch.
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            if (Input.GetMouseButton(0))
            {
                if (GameController.SharedController().UsingControls == false)
                {
                    RotateCamera(Input.GetAxis("Mouse X"), false);
                }
            }
            else if (posDiff != Vector3.zero)
            {
                if (GameController.SharedController().UsingControls == false && shouldRevert)
                {
                    RevertCamera();
                }
            }
        }
        else
        {
            if (GameController.SharedController().UsingControls == false && Input.touchCount == 1)
            {
                Touch t = Input.GetTouch(0);

                if (t.phase == TouchPhase.Moved)
                {
                    // Negating the swipe and rotating about Vector3.down cancel out, so a
                    // rightward swipe turns the same way as rightward mouse movement; a 10-pixel
                    // swipe becomes val -1.
                    RotateCamera(-t.deltaPosition.x * 0.1f, true);
                }
            }
            else if (posDiff != Vector3.zero)
            {
                if (GameController.SharedController().UsingControls == false && shouldRevert)
                {
                    RevertCamera();
                }
            }
        }
    }

    void CheckForRagdollMovement()
    {
        if (isIndependent)
        {
            Vector3 newPos = new Vector3(ragdoll.position.x + rPosDiff.x, ragdoll.position.y + rPosDiff.y, ragdoll.position.z + rPosDiff.z);
            myTransform.position = newPos;
            myTransform.LookAt(ragdoll.position);
        }
    }

    void DeAttachCamera()
    {
        myTransform.parent = GameController.SharedController().player.transform.parent;
        target = target.parent;
        SetUpDiffs();
    }

    void RotateCamera(float val, bool touch)
    {
        // Drags are ignored until the game has started and interaction is allowed.
        if (GameController.SharedController().CanInteract == false || GameController.SharedController().HasGameStarted == false)
        {
            return;
        }
        if (!shouldRevert)
        {
            SetMinMaxPositions();
        }
        Vector3 axis = Vector3.zero;
        Vector3 trPosition = target.position;
        if(touch)
        {
            axis = Vector3.down;
        }
        else
        {
            axis = Vector3.up;
        }
            
        if(changeZPos)
        {
            trPosition = targetTransform.position;
        }

        // Example: a Mouse X of 0.5 becomes 10, so the camera turns 10 × speed degrees about the
        // pivot this frame.
        val = val * 20;
        myTransform.RotateAround(trPosition, axis, val * speed);
        shouldRevert = true;

    }

    void RevertCamera()
    {
        // The rest pose is rebuilt from the target's current local transform, so the camera
        // returns to the offset that SetUpDiffs recorded even if the target has moved.
        Vector3 newPos = new Vector3(target.localPosition.x + posDiff.x, target.localPosition.y + posDiff.y, target.localPosition.z + posDiff.z);
        // At 60 fps, deltaTime × 3 is about 0.05, so roughly 5% of the remaining gap closes each
        // frame.
        myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, newPos, Time.deltaTime * 3);

        Vector3 eulerAngle = new Vector3(target.localEulerAngles.x + angleDiff.x, target.localEulerAngles.y + angleDiff.y, target.localEulerAngles.z + angleDiff.z);
        myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(eulerAngle), Time.deltaTime * 3);

        float dist = Vector3.Distance(myTransform.localPosition, newPos);
        if (dist < 0.05f)
        {
            shouldRevert = false;
        }
    }

    void SetMinMaxPositions()
    {}

    void ChangeCameraAngles()
    {
        Vector3 destinationPos = Vector3.zero;
        Vector3 targetRot = Vector3.zero;
        // Any other target state leaves both the destination and the rotation at zero.
        if(targetState == Constants.CameraState.kCameraBack)
        {
            destinationPos = targetPos;
            targetRot = targetRotation;
        }
        else if(targetState == Constants.CameraState.kCameraTop)
        {
            destinationPos = topTargetPos;
            targetRot = topTargetRotation;
        }
        myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, destinationPos, Time.deltaTime * 2);
        myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, Quaternion.Euler(targetRot), Time.deltaTime * 2);

        float distFromTarget = Vector3.Distance(myTransform.localPosition, destinationPos);
        // Completion is judged by position only, and the rotation is snapped along with it.
        if(distFromTarget <= 0.1f)
        {
            state = targetState;
            myTransform.localPosition = destinationPos;
            myTransform.localEulerAngles = targetRot;
            // Recording new offsets here makes later reverts return to the pose that was just
            // reached.
            SetUpDiffs();
            SetMinMaxPositions();
        }
        
    }

    public void SwitchCamera()
    {
        // Calls made while rotating or during the intro are ignored.
        if(state == Constants.CameraState.kCameraBack)
        {
            state = Constants.CameraState.kCameraRotating;
            targetState = Constants.CameraState.kCameraTop;
        }
        else if(state == Constants.CameraState.kCameraTop)
        {
            state = Constants.CameraState.kCameraRotating;
            targetState = Constants.CameraState.kCameraBack;
        }
    }

    public void SetupForRagdoll(Transform trg)
    {
        ragdoll = trg;
        // A world-space offset taken at the moment of the call and kept constant afterwards.
        rPosDiff = new Vector3(this.transform.position.x - trg.position.x, this.transform.position.y - trg.position.y, this.transform.position.z - trg.position.z);
        isIndependent = true;
    }

    public void RotateEndCamera()
    {
        
    }
}
