using UnityEngine;

/// <summary>
/// Billboard: keeps the object turned the same way as the main camera, so it faces the viewer.
/// </summary>
public class LookatCamera : MonoBehaviour
{
    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            transform.rotation = cam.transform.rotation;
        }
    }
}
