/*
 * Turns rotation input into a target camera orientation and eases the camera toward it. Rotate
 * first runs Spin, which adds the scaled input to the camera's current Euler angles, wraps and
 * clamps pitch and yaw, and takes roll (and pitch, when vertical rotation is off) from the target
 * Transform to set TargetRotation. Update then slerps or snaps Rotation toward it and writes the
 * camera. mTempRotation, set by Initial and Focus, is the reference that relative angle limits are
 * measured from, and mOriginRotation is what Reset restores.
 */
using UnityEngine;

public class CameraRotate : IRotateInterface
{
    private CameraParams mCameraParams;
    private Quaternion mOriginRotation;
    private Quaternion mTempRotation;
    public Quaternion Rotation
    {
        get; set;
    }
    public Quaternion TargetRotation
    {
        get; set;
    }
    public void Initial(CameraParams param)
    {
        UpdateParams(param);
        // Rotation itself is left as it was, so the camera eases from there toward the new target.
        mTempRotation = mOriginRotation = TargetRotation = mCameraParams.mTarget.rotation;
    }
    public void UpdateParams(CameraParams param)
    {
        this.mCameraParams = param;
    }
    public void Rotate(float x, float y, Camera curCamera)
    {
        Spin(ref x, ref y, curCamera);
        Update(curCamera);
    }
    private void Update(Camera curCamera)
    {
        // Slerp covers mRotateLerp*deltaTime of the remaining angle per call, about 10% at 60 fps
        // with mRotateLerp 6. Without lerp, the target's pitch and yaw are copied and roll is set
        // to zero.
        if (mCameraParams.mUseLerp)
            Rotation = Quaternion.Slerp(Rotation, TargetRotation, mCameraParams.mRotateLerp * Time.deltaTime);
        else
            Rotation = Quaternion.Euler(TargetRotation.eulerAngles.x, TargetRotation.eulerAngles.y, 0);
        curCamera.transform.rotation = Rotation;
    }

    private void Spin(ref float x, ref float y, Camera curCamera)
    {
        x = x * mCameraParams.mRotateSpeed;
        y = y * mCameraParams.mRotateSpeed;
        // With no input, TargetRotation is left unchanged, but Update still eases toward it.
        if (Mathf.Abs(x) > 0 || Mathf.Abs(y) > 0)
        {
            // Starts from the camera's current angles, not TargetRotation, so input adds to where
            // the camera is now, even mid-ease.
            Vector3 tempEuler = curCamera.transform.localRotation.eulerAngles;
            // The yaw step is clamped to ±100 per call; pitch is not clamped here.
            x = x > 100 ? 100 : x;
            x = x < -100 ? -100 : x;

            tempEuler.y += x;
            tempEuler.x -= y;

            // Unity reports angles in [0,360); this maps them to [-180,180), so 350 becomes
            // Repeat(530,360)-180 = -10.
            tempEuler.x = (Mathf.Repeat(tempEuler.x + 180, 360) - 180);

            if (mCameraParams.ConstrainY)
            {
                // Relative limit: with a reference pitch of 30, a new pitch of 80 and limits of
                // -20..20, DeltaAngle gives 50, which clamps to 20, so the pitch becomes 50.
                tempEuler.x = mTempRotation.eulerAngles.x + Mathf.Clamp(Mathf.DeltaAngle(mTempRotation.eulerAngles.x, tempEuler.x), mCameraParams.mMinAngleY, mCameraParams.mMaxAngleY);
            }
            else
            {
                tempEuler.x = Mathf.Clamp(tempEuler.x, mCameraParams.mMinAngleY, mCameraParams.mMaxAngleY);

            }

            if (mCameraParams.ConstrainX)
            {
                // Without ConstrainX, yaw is not limited at all.
                tempEuler.y = mTempRotation.eulerAngles.y + Mathf.Clamp(Mathf.DeltaAngle(mTempRotation.eulerAngles.y, tempEuler.y), mCameraParams.mMinAngleX, mCameraParams.mMaxAngleX);
            }

            if (mCameraParams.mUseVertivalRotation)
            {
                Quaternion tempRotation;
                tempRotation = new Quaternion();
                // The camera's angles already hold the target's pitch and yaw, so only its roll is
                // taken from the target.
                tempRotation.eulerAngles = Vector3.Scale((mCameraParams.mTarget.rotation).eulerAngles, new Vector3(0, 0, 1)) + new Vector3(tempEuler.x, tempEuler.y, 0);
                TargetRotation = tempRotation;
            }
            else if (!mCameraParams.mUseVertivalRotation)
            {
                Quaternion tempRotationY;
                tempRotationY = new Quaternion();
                // Pitch and roll come from the target Transform, and only yaw comes from input, so
                // vertical input has no effect in this mode.
                tempRotationY.eulerAngles = Vector3.Scale((mCameraParams.mTarget.rotation).eulerAngles, new Vector3(1, 0, 1)) + new Vector3(0, tempEuler.y, 0);
                TargetRotation = tempRotationY;
            }
        }
    }

    public void Reset()
    {
        TargetRotation = mOriginRotation;
    }
    public void Focus(Quaternion rotation)
    {
        // Also moves the reference for relative limits; mOriginRotation is not changed.
        mTempRotation = TargetRotation = rotation;
    }
}
