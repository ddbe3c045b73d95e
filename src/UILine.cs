/*
 * Draws a straight line from each entry of points to the mainPoint entry at the same index. The
 * lines are rebuilt every frame and also whenever the editor draws gizmos, so they show in the
 * Scene view outside play mode too.
 */
using UnityEngine;

public class UILine : MonoBehaviour
{
    /// <summary>
    /// widthMultiplier scales both ends: with width 1, the line tapers from 0.002 at the child node
    /// to 0.001 at the main node.
    /// </summary>
    public float startWidth = 0.002f;
    public float endWith = 0.001f;
    public float width = 1.0f;
    public Material lineMat;

    public GameObject[] mainPoint;    //主节点
    public GameObject[] points;     //子节点

    /// <summary>
    ///  添加直线
    /// </summary>
    void DrawConnectingLines()
    {
        // Pairs are matched by index, so points needs at least as many entries as mainPoint.
        if (mainPoint.Length != 0 && points.Length != 0)
        {
            for (int i = 0; i < mainPoint.Length; i++)
            {
                Vector3 mainpos = mainPoint[i].transform.position;//主节点
                Vector3 pos3 = points[i].transform.position;//每个子节点  

                // A LineRenderer is added on the first draw and reused afterwards.
                var lr = points[i].GetComponent<LineRenderer>();

                if (lr == null)
                {
                    lr = points[i].AddComponent<LineRenderer>();
                }

                lr.positionCount = 2;
                lr.widthMultiplier = width;
                lr.endWidth = endWith;
                lr.startWidth = startWidth;
                lr.SetPosition(0, pos3);//设置直线起点
                lr.SetPosition(1, mainpos);//设置直线终点
                lr.material = lineMat;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        DrawConnectingLines();
    }

    void OnDrawGizmos()
    {
        DrawConnectingLines();
    }

}
