/*
 * Keeps a focus point and a zoom distance for an orbit-style camera, and places the camera that
 * distance behind the point along a given rotation. Initial copies the target position and default
 * distance from the shared CameraParams. After that, CameraMove eases Position toward
 * TargetPosition and CameraScale eases Distance toward a clamped DefaultDistance, and both write
 * the camera's position. SaveOriginTarget stores the values that Reset later restores.
 */
using UnityEngine;

public class CameraDistance : IDistanceInterface
{
    private CameraParams mCameraParams;
    private Vector3 mOriginTarget;
    private float mOriginDistance;
    public float Distance
    { get; set; }
    public Vector3 Position
    { get; set; }
    public float DefaultDistance
    { get; set; }
    public Vector3 TargetPosition
    { get; set; }
    public void Initial(CameraParams param)
    {
        UpdateParams(param);
        DefaultDistance = param.mDefaultDistance;
        Distance = DefaultDistance;
        TargetPosition = param.mTarget.position;
    }
    public void UpdateParams(CameraParams param)
    {
        this.mCameraParams = param;
    }
    public void CameraMove(Vector3 target, Camera curCamera, Quaternion rotation)
    {
        // The pan offset is in camera space, so rotating it makes horizontal input move along the
        // camera's own right axis instead of world X.
        TargetPosition += rotation * target;

        Vector3 lerpPosition = TargetPosition;
        if (mCameraParams.mVisualTarget != null)
        {
            mCameraParams.mVisualTarget.position = lerpPosition;
        }
        // Without lerp, MoveTowards caps each step at mMoveLerp units per second; with mMoveLerp 5
        // at 60 fps, Position advances at most about 0.083 per call.
        if (mCameraParams.mUseLerp)
            Position = AnimationTools.Damp(Position, lerpPosition, mCameraParams.mMoveLerp, Time.deltaTime * mCameraParams.mMoveLerpSpeed);
        else
            Position = Vector3.MoveTowards(Position, lerpPosition, mCameraParams.mMoveLerp * Time.deltaTime);
        // Pulls the camera back Distance units along the rotated forward axis: identity rotation,
        // Position (0,0,0) and Distance 10 give a camera at (0,0,-10).
        curCamera.transform.position = Position - rotation * new Vector3(0, 0, Distance);
    }
    public void CameraScale(float distance, Camera curCamera, Quaternion rotation)
    {
        // The compound assignment changes DefaultDistance itself, so zoom builds up across calls,
        // and positive input moves the camera closer.
        float tarDistance = DefaultDistance -= mCameraParams.mScaleSpeed * distance;
        // tarDistance is clamped into [mMinDistance, mMaxDistance], and DefaultDistance is pinned
        // to a bound once that bound is reached, so zooming past a limit does not keep growing.
        // With min 2, DefaultDistance 3, speed 1 and input 5, the sum is -2 and both values become
        // 2.
        tarDistance = tarDistance > mCameraParams.mMaxDistance ? mCameraParams.mMaxDistance : tarDistance;
        tarDistance = tarDistance < mCameraParams.mMinDistance ? mCameraParams.mMinDistance : tarDistance;
        DefaultDistance = tarDistance >= mCameraParams.mMaxDistance ? mCameraParams.mMaxDistance : DefaultDistance;
        DefaultDistance = tarDistance <= mCameraParams.mMinDistance ? mCameraParams.mMinDistance : DefaultDistance;
        // With mUseLerp off, Mathf.Lerp with t of 1 returns tarDistance exactly, so the zoom snaps
        // without easing.
        if (mCameraParams.mUseLerp)
            Distance = AnimationTools.Damp(Distance, tarDistance, mCameraParams.mScaleLerp, Time.deltaTime * mCameraParams.mScaleLerpSpeed);
        else
            Distance = Mathf.Lerp(Distance, tarDistance, 1);
        // Uses the current eased Position, not TargetPosition, so a zoom during a pan stays on the
        // same line.
        curCamera.transform.position = Position - rotation * new Vector3(0, 0, Distance);
    }
    /// <summary>
    /// Only the targets are restored; the camera moves there over later CameraMove and CameraScale
    /// calls.
    /// </summary>
    public void Reset()
    {
        TargetPosition = mOriginTarget;
        DefaultDistance = mOriginDistance;
    }
    public void Focus(Vector3 position, float distance)
    {
        this.TargetPosition = position;
        this.DefaultDistance = distance;
    }
    /// <summary>
    /// Reset returns to these values, so until this runs they are the default zero vector and zero
    /// distance.
    /// </summary>
    public void SaveOriginTarget(float dis, Vector3 pos)
    {
        mOriginDistance = dis;
        mOriginTarget = pos;
    }
}
