/*
 * Parses "x;y;z" into a Vector3 with the invariant culture, so "1.5;2;-3" gives (1.5, 2, -3);
 * extra parts are ignored, and fewer than three throw.
 */
using System.Globalization;
using UnityEngine;

public class VectorTools
{
    public static Vector3 fromString(string str)
    {
        string[] parts = str.Split(';');
        return new Vector3(
            float.Parse(parts[0], CultureInfo.InvariantCulture),
            float.Parse(parts[1], CultureInfo.InvariantCulture),
            float.Parse(parts[2], CultureInfo.InvariantCulture)
        );
    }
}
