/*
 * Camera distance contract: Initial from CameraParams, move and scale a given camera with a
 * rotation, Focus on a point, save the origin target, and Reset.
 */
using UnityEngine;

public interface IDistanceInterface
{
    void CameraMove(Vector3 target, Camera curCamera, Quaternion rotation);
    void CameraScale(float distance, Camera curCamera, Quaternion rotation);
    void Focus(Vector3 position, float distance);
    void Initial(CameraParams param);
    void Reset();
    void SaveOriginTarget(float dis, Vector3 pos);
}
