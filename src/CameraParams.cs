/*
 * A serializable set of camera settings for one platform, edited in the Unity Inspector and shared
 * by reference between CameraManager, CameraDistance and CameraRotate. It holds the focus
 * Transform, the speeds and easing rates for rotate, zoom and pan, the distance and angle limits,
 * and the switches that the manager and helpers read on each input callback.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraParams
{
    public Transform mTarget;

    #region 旋转参数
    [Header("旋转速度")]
    public float mRotateSpeed;

    /// <summary>
    /// Multiplied by Time.deltaTime as the Slerp fraction; without mUseLerp it is not used.
    /// </summary>
    [Header("旋转Lerp速度")]
    public float mRotateLerp;

    #endregion

    #region 缩放参数
    [Header("缩放速度 ")]
    public float mScaleSpeed;

    [Header("缩放Lerp速度")]
    public float mScaleLerp;

    [Header("缩放Lerp速度倍率")]
    public float mScaleLerpSpeed = 2;
    #endregion

    #region 移动参数
    [Header("移动速度")]
    public float mMoveSpeed;

    /// <summary>
    /// With mUseLerp this is the Damp rate; without it, it is the maximum pan speed in units per
    /// second for MoveTowards.
    /// </summary>
    [Header("移动Lerp速度")]
    public float mMoveLerp;

    [Header("移动Lerp速度倍率")]
    public float mMoveLerpSpeed = 2;
    #endregion

    [Header("默认相机距离")]
    public float mDefaultDistance;

    [Space(10)]
    [Header("Rotation Constrain")]
    [Space(5)]

    [Header("是否约束俯仰角")]
    public bool ConstrainY;

    /// <summary>
    /// Pitch limits in degrees: absolute within -180..180 when ConstrainY is off, and offsets from
    /// the focus rotation's pitch when it is on.
    /// </summary>
    [Header("最小俯仰角")]
    public float mMinAngleY;
    [Header("最大俯仰角")]
    public float mMaxAngleY;

    [Header("是否约束旋转角")]
    public bool ConstrainX;

    /// <summary>
    /// Yaw offsets from the focus rotation; they apply only when ConstrainX is set.
    /// </summary>
    [Header("最小旋转角")]
    public float mMinAngleX;
    [Header("最大旋转角")]
    public float mMaxAngleX;

    [Header("视场角——没有用到")]
    public float FOV;

    [Header("最近距离")]
    public float mMinDistance;

    /// <summary>
    /// Besides capping the zoom, this value divides the pan ratio in CameraManager.MoveCamera.
    /// </summary>
    [Header("最远距离")]
    public float mMaxDistance;

    [Space(10)]
    [Header("控制开关")]
    [Space(5)]

    [Header("是否使用lerp")]
    public bool mUseLerp;

    [Header("是否支持旋转")]
    public bool mUseRotate;

    [Header("是否支持缩放")]
    public bool mUseScale;

    [Header("是否支持移动")]
    public bool mUseMove;

    [Space(10)]
    [Header("角度控制开关")]
    [Space(5)]

    [Header("是否支持垂直旋转")]
    public bool mUseVertivalRotation;



    /// <summary>
    /// Optional; when assigned, it is moved to TargetPosition on each CameraMove.
    /// </summary>
    public Transform mVisualTarget;

}
