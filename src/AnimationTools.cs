using UnityEngine;

/// <summary>
/// Frame-rate independent damping: each call moves the value a share of the way to the target,
/// the share growing with speed * dt.
/// </summary>
public static class AnimationTools
{
    public static float Damp(float source, float target, float speed, float dt)
    {
        return Mathf.Lerp(source, target, 1 - Mathf.Exp(-speed * dt));
    }

    public static Vector3 Damp(Vector3 source, Vector3 target, float speed, float dt)
    {
        return Vector3.Lerp(source, target, 1 - Mathf.Exp(-speed * dt));
    }
}
