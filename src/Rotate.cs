/*
 * Unity component storing an Inspector-editable angle vector and an enabled flag.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Rotate : MonoBehaviour
{
    /// <summary>
    /// Private, but serialized so Unity saves it and shows it.
    /// </summary>
    [SerializeField] private Vector3 angle;
    [SerializeField] public bool enable = true;
}
