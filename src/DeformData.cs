using UnityEngine;

/// <summary>
/// One node's deform record from a .dat file: its name, its type and its new vectors.
/// </summary>
public class DeformData
{
    public string name;
    public int type;
    public Vector3[] vecdatas;
}
