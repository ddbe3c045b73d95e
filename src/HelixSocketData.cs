using UnityEngine;

/// <summary>
/// Stores the helix parameter of its socket; Update rewrites it every frame.
/// </summary>
public class HelixSocketData : MonoBehaviour
{
	/// <summary>
	/// 螺旋线中的t值
	/// </summary>
	public float T;
}
