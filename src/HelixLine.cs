/*
 * Describes a helix by radius, factor P and start offset, and samples points on it.
 */
using UnityEngine;

/// <summary>
/// 螺旋线数据格式
/// </summary>
public class HelixLine
{
    public float radius;
    public float P;
    public float startOffset;

    public HelixLine()
    {

    }

    public HelixLine(float radius, float p)
    {
        this.radius = radius;
        P = p;
    }

    /// <summary>
    /// 获取螺旋线坐标分量
    /// </summary>
    /// <param name="t"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public Vector3 getHelixPos(float t, Transform parent = null)
    {
        t += startOffset;
        float x = radius * Mathf.Cos(t);
        float z = radius * Mathf.Sin(t);
        float y = P * t / 2 * Mathf.PI;
        Vector3 vec3 = new Vector3(x, y, z);
        if(parent != null)
        {
            // The Vector3 widens to a Vector4 with w = 0, so the parent's rotation and scale apply
            // but not its position.
            vec3 = parent.localToWorldMatrix * vec3;
        }

        return vec3;
    }
}
