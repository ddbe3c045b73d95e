/*
 * Copies the target's x/z position and yaw each frame, keeping this object's own height, pitch and
 * roll.
 */
using UnityEngine;

public class FollowTargetPosition : MonoBehaviour
{

	public Transform target;

	// Update is called once per frame
	private void Update()
	{
		if (target != null)
		{
			Vector3 v = target.position;
			v.y = transform.position.y;
			transform.position = v;
			Vector3 angleV = target.rotation.eulerAngles;
			Vector3 origAngle = transform.rotation.eulerAngles;
			origAngle.y = angleV.y;
			transform.rotation = Quaternion.Euler(origAngle);
		}
	}
}
