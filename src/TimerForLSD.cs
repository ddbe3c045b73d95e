/*
 * Sends the app back home after 60 seconds without touches, and any frame with a touch resets the
 * idle time. When the time runs out, the return runs only if no active MainRoot is found, which is
 * the state PediaSceneManager leaves after hiding it.
 */
using UnityEngine;

public class TimerForLSD : MonoBehaviour
{
    //倒计时时间
    private float Duration = 60f;
    //此刻闲置时间
    private float CurTime = 0;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.touchCount == 0)
        {
            if (CurTime < Duration)
            {
                CurTime += Time.deltaTime;
                return;
            }
            // CurTime is not reset on this path, so these calls repeat on each untouched frame
            // until MainRoot is found again or a touch arrives.
            if (GameObject.Find("MainRoot")==null)
            {
                PlatformManager.Call_Android("BackToMainScene", "");
                MyLog.log.Debug("回退到了首页");
                Object.FindObjectOfType<FromPrimaryCall>().OnCommonBackBtnClicked("0");
                Object.FindObjectOfType<FromPrimaryCall>().OnCommonBackBtnClicked("2");
            }
            else
            {
                CurTime = 0;
            }
        }
        else
        {
            CurTime = 0;
        }
          
    }
}
