/*
 * On each frame where the left mouse button goes down, logs it and publishes a ScreenClickMessage
 * with the pointer's screen position.
 */
using UnityEngine;
using Loxodon.Framework.Messaging;
public class InputManagerTest : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            MyLog.log.Debug("MouseClicked");
            MessageManager.getInstance().Publish(new ScreenClickMessage(this, Input.mousePosition));
        }

    }
}
