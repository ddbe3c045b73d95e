using UnityEngine;

public class VectorTools
{
    public static Vector3 fromString(string str)
    {
        string[] parts = str.Split(';');
        return new Vector3(
            float.Parse(parts[0]),
            float.Parse(parts[1]),
            float.Parse(parts[2])
        );
    }
}
