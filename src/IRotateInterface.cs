/*
 * Camera rotation contract: Initial from CameraParams, Rotate by x and y on a camera, Focus, Reset
 * and a Rotation property.
 */
using UnityEngine;

public interface IRotateInterface
{
    void Focus(Quaternion rotation);
    void Initial(CameraParams param);
    void Reset();
    void Rotate(float x, float y, Camera curCamera);
    Quaternion Rotation { get; set; }
}
