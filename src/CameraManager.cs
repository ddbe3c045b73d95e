/*
 * A Unity component that forwards input events from its required InputManager to a CameraDistance
 * and a CameraRotate, which share one CameraParams object. Awake picks the parameter set,
 * subscribes the three handlers to the input actions, creates and initializes both helpers, and
 * saves the starting target and distance for ResetCamera. Public methods let other code refocus
 * the camera, change the distance limits, switch each control on or off, or swap the target. The
 * helpers hold a reference to the same CameraParams, so flag and limit changes made here reach
 * them on the next callback.
 */
using UnityEngine;


[RequireComponent(typeof(InputManager))]
public class CameraManager : MonoBehaviour
{
    public CameraParams DEV_Params;
    public CameraParams PC_Params;
    public CameraParams IOS_Params;
    public CameraParams ANDROID_Params;

    public Camera CurCamera;

    private IRotateInterface mCameraRotate;

    private IDistanceInterface mCameraDistance;

    private CameraParams CurCameraParams;

    private InputManager inputManager;

    private void Awake()
    {
        // The Android set becomes the live parameter object that both helpers will keep by
        // reference.
        CurCameraParams = ANDROID_Params;
        inputManager = GetComponent<InputManager>();
        inputManager.CameraMoveAction += MoveCamera;
        inputManager.CameraRotateAction += RotateCamera;
        inputManager.CameraScaleAction += ScaleCamera;
        // Replaces any camera assigned in the Inspector with Camera.main.
        CurCamera = Camera.main;
        mCameraDistance = new CameraDistance();
        mCameraDistance.Initial(CurCameraParams);
        mCameraRotate = new CameraRotate();
        mCameraRotate.Initial(CurCameraParams);
        // Runs after Initial, so ResetCamera returns to the Inspector's default distance and the
        // target Transform's starting position.
        mCameraDistance.SaveOriginTarget(CurCameraParams.mDefaultDistance, CurCameraParams.mTarget.position);
    }

    private void Update()
    {
    }

    private void MoveCamera()
    {
        if (CurCameraParams.mUseMove)
        {
            // Input values are scaled by mMoveSpeed before the distance-based ratio below is
            // applied.
            Vector3 tempDeltaPosition = new Vector3(
                inputManager.m_Mx * CurCameraParams.mMoveSpeed,
                inputManager.m_My * CurCameraParams.mMoveSpeed,
                0);
            // Scales the pan by how far the camera is from the origin relative to mMaxDistance. A
            // delta of (1,0,0) with the camera at (0,0,-20) and max 20 gives a ratio of about
            // 1.001, which the next line halves to a delta of about 0.5.
            float ratio = Vector3.Distance(tempDeltaPosition, Camera.main.transform.position) / CurCameraParams.mMaxDistance;
            tempDeltaPosition *= ratio * 0.5f;
            mCameraDistance.CameraMove(tempDeltaPosition, CurCamera, mCameraRotate.Rotation);
        }
        else
        {
            // Still called with no movement so Position keeps easing and the camera follows
            // rotation changes.
            mCameraDistance.CameraMove(Vector3.zero, CurCamera, mCameraRotate.Rotation);
        }
    }

    private void ScaleCamera()
    {
        if (CurCameraParams.mUseScale)
        {
            mCameraDistance.CameraScale(inputManager.m_ScaleDistance, CurCamera, mCameraRotate.Rotation);
        }
        else
        {
            // Called with zero so distance easing and camera placement continue while zoom is off.
            mCameraDistance.CameraScale(0, CurCamera, mCameraRotate.Rotation);
        }
    }

    private void RotateCamera()
    {
        if (CurCameraParams.mUseRotate)
        {
            mCameraRotate.Rotate(inputManager.m_Rx, inputManager.m_Ry, CurCamera);
        }
        else
        {
            mCameraRotate.Rotate(0, 0, CurCamera);
        }
    }

    /// <summary>
    /// Only the targets are reset; the camera eases there as later input callbacks run.
    /// </summary>
    public void ResetCamera()
    {
        mCameraDistance.Reset();
        mCameraRotate.Reset();
        inputManager.UpdateMove = true;
    }

    /// <summary>
    /// Overwrites the distance limits and default on the shared params and records this target and
    /// distance as the new origin for ResetCamera.
    /// </summary>
    public void InitialCamera(Vector3 target, float distance, float near, float far, Quaternion rotation)
    {
        MyLog.log.Debug("初始化摄像头:" + target + "\n" + distance + "\n" + near + "\n" + far + "\n" + rotation);
        CurCameraParams.mMinDistance = near;
        CurCameraParams.mMaxDistance = far;
        CurCameraParams.mDefaultDistance = distance;

        mCameraDistance.SaveOriginTarget(distance, target);
        mCameraDistance.Focus(target, distance);
        mCameraRotate.Focus(rotation);
        inputManager.UpdateMove = true;
    }

    public void FocusPart(Vector3 target, float distance, float near, float far, Quaternion rotation)
    {
        MyLog.log.Debug("对焦物体点:" + target + "\n" + distance + "\n" + near + "\n" + far + "\n" + rotation);
        // A zero near or far keeps the current limit.
        CurCameraParams.mMinDistance = near == 0 ? CurCameraParams.mMinDistance : near;
        CurCameraParams.mMaxDistance = far == 0 ? CurCameraParams.mMaxDistance : far;
        // Re-initializing resets Distance to mDefaultDistance and replaces CameraRotate's origin
        // with the target Transform's rotation, changing what ResetCamera restores. The Focus
        // calls after it then override the target position, distance and rotation.
        if (near != 0 && far != 0)
        {
            mCameraDistance.Initial(CurCameraParams);
            mCameraRotate.Initial(CurCameraParams);
        }

        mCameraDistance.Focus(target, distance);
        mCameraRotate.Focus(rotation);
        inputManager.UpdateMove = true;
    }

    public void ControllSwitch(bool rotate, bool scale, bool move, bool vertical)
    {
        // These flags are read on the next move, scale or rotate callback; there is no separate
        // apply step.
        CurCameraParams.mUseRotate = rotate;
        CurCameraParams.mUseScale = scale;
        CurCameraParams.mUseMove = move;
        CurCameraParams.mUseVertivalRotation = vertical;
    }

    /// <summary>
    /// Re-initializes both helpers from the new Transform, but the origin saved with
    /// SaveOriginTarget stays the same.
    /// </summary>
    public void SetTarget(Transform target)
    {
        CurCameraParams.mTarget = target;
        mCameraRotate.Initial(CurCameraParams);
        mCameraDistance.Initial(CurCameraParams);
    }
}
