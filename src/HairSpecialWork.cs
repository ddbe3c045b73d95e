/*
 * Moves an object named "hair" by the world-space gap between one vertex of a target point set and
 * the same vertex of a model's current mesh, for two model names only. isNeedDoSpecial tells
 * callers which names qualify. doSpecialWork must run before doFinalWork, because it writes the
 * shared delta field that doFinalWork adds to the hair position.
 */
using UnityEngine;

public class HairSpecialWork : IModelSpecialWork
{
    private string modelname_male = "male_nogenskin";
    private string modelname_female = "F_male_skin";
    /// <summary>
    /// Stays zero for any other model name, so doFinalWork then leaves the hair where it is.
    /// </summary>
    private Vector3 delta = Vector3.zero;
    public void doFinalWork()
    {
        GameObject hair=GameObject.Find("hair");
        if (hair!=null)
        {
            hair.transform.position += delta;
        }
    }

    public void doSpecialWork(params object[] data)
    {
        // data must hold, in this order, the target Vector3 array, a model GameObject that has a
        // MeshFilter, and the model name string.
        Vector3[] points = (Vector3[])data[0];
        GameObject model= (GameObject)data[1];
        Mesh mesh=model.GetComponent<MeshFilter>().mesh;
        string modelname = (string)data[2];
        Matrix4x4 localToWorld = model.transform.localToWorldMatrix;
        if (modelname==modelname_male)
        {
            // Both points go through the same localToWorld matrix, so their difference is a
            // world-space offset.
            Vector3 p1 = localToWorld.MultiplyPoint(points[2123]);
            Vector3 p2 = localToWorld.MultiplyPoint(mesh.vertices[2123]);
            delta = p1 - p2;
        }
        else if (modelname==modelname_female)
        {
            Vector3 p1 = localToWorld.MultiplyPoint(points[508]);
            Vector3 p2 = localToWorld.MultiplyPoint(mesh.vertices[508]);
            delta = p1 - p2;
        }
    }

    public bool isNeedDoSpecial(object name)
    {
        string modelname = (string)name;
        if (modelname==modelname_male)
            return true;
        else if (modelname==modelname_female)
            return true;
        return false;
    }
}
