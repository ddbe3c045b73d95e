/*
 * Turns mouse, keyboard and touch input into camera deltas and gesture messages once per frame.
 * Update first lets MobilePlay fill the rotate, move and scale fields from touches or the
 * accelerometer. ClickAction and longtermAction then publish click, double-click, long-push and
 * release messages through MessageManager. Last, Update invokes the camera callbacks and zeroes
 * the fields they read, so subscribers must read m_Rx, m_Ry, m_Mx, m_My and m_ScaleDistance inside
 * their callback in the same frame.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour {

    public float DoubleClickDistance = 30;
    public float m_GravitySpeedScale = 10f;
    public bool canUseGravity =true;
    public float GravityWaitTime = 2f;
    /// <summary>
    /// Counts down after a touch ends, and accelerometer rotation starts only once it reaches zero;
    /// starting at 1 delays tilt input for about a second after load.
    /// </summary>
    private float m_EnableGravityCountDown = 1f;
    /// <summary>
    /// 单击间隔
    /// </summary>
    public float SingleClickTime;
    /// <summary>
    /// 长按时间
    /// </summary>
    public float LongPressTime;

    /// <summary>
    /// 是否更新相机坐标变化
    /// </summary>
    [HideInInspector]
    public bool UpdateMove = true;
    /// <summary>
    /// 是否更新缩放
    /// </summary>
    bool UpdateScale = true;
    /// <summary>
    /// 是否更新相机视野变化
    /// </summary>
    public bool UpdateRotate = true;
    /// <summary>
    /// 手机屏幕像素偏差
    /// </summary>
    float ScreenRatio;
    [HideInInspector]
    public float m_Rx;
    [HideInInspector]
    public float m_Ry;
    [HideInInspector]
    public float m_Mx, m_My;
    [HideInInspector]
    public float m_ScaleDistance;//缩放距离
    /// <summary>
    /// 相机移动
    /// </summary>
    public Action CameraMoveAction;
    /// <summary>
    /// 相机旋转
    /// </summary>
    public Action CameraRotateAction;
    /// <summary>
    /// 相机缩放
    /// </summary>
    public Action CameraScaleAction;
    /// <summary>
    /// 单击事件
    /// </summary>
    public Action<ScreenClickMessage> SingleClickAction;
    /// <summary>
    /// 双击事件
    /// </summary>
    public Action<ScreenDoubleClickMessage> DoubleClickAction;
    /// <summary>
    /// 第一次单击时间
    /// </summary>
    float FirstClickTime;
    /// <summary>
    /// 第一次鼠标点击时的屏幕位置
    /// </summary>
    Vector3 FirstClickPos;
    /// <summary>
    /// 点击屏幕的坐标
    /// </summary>
    Vector3 pos = Vector3.zero;
    /// <summary>
    /// 是否是双击
    /// </summary>
    bool isDoubleClick;
    private bool isTouching;
    private float firstTouchTime;
    /// <summary>
    /// Seconds a press must last before it can count as a long push, measured in real time.
    /// </summary>
    private float longtermMax =0.8f;
    /// <summary>
    /// Largest drift for a click release or long push, in pixels on a 1080-wide screen; it is
    /// scaled by Screen.width / 1080, so it becomes 40 pixels on a 2160-wide screen.
    /// </summary>
    private float moveMaxDis =20f;
    private Vector2 startPushPos = Vector2.zero;
    private bool longPushSuccess;
    void Awake()
    {
        Debug.Log("当前平台是否支持多点触控：" + Input.multiTouchEnabled);
        Input.multiTouchEnabled = true;
        // Converts screen pixels to a 1080-wide reference: on a 2160-pixel-wide screen the ratio
        // is 0.5, so a 100-pixel swipe becomes 50.
        ScreenRatio = 1080f/Screen.width;
    }
	// Update is called once per frame
	void Update () {
        
        // With no touches, MobilePlay falls back to accelerometer rotation.
        MobilePlay();//所有平台都获取手机的触控

        ClickAction();
        longtermAction();
        //假如相机移动
        if (UpdateMove)
        {
            // Each delta is cleared only when its flag is set, so while UpdateMove is false, m_Mx
            // and m_My keep their last values.
            CameraMoveAction?.Invoke();
            m_Mx = m_My = 0;
        }

        if (UpdateRotate)
        {
            CameraRotateAction?.Invoke();
            m_Rx = m_Ry = 0;
        }

        if (UpdateScale)
        {
            CameraScaleAction?.Invoke();
            m_ScaleDistance = 0;
        }
    }
    
    void ClickAction()
    {
        // A new press comes from the left mouse button or a single touch beginning; with one
        // touch, its position overrides the mouse position.
        if (Input.GetMouseButtonDown(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase==TouchPhase.Began)) //点击屏幕坐标
        {
            if (Input.GetMouseButtonDown(0)) 
            {
                pos = Input.mousePosition;
            }
            if (Input.touchCount == 1)
            {
                pos = Input.GetTouch(0).position;
            }
            //广播单击事件
            MessageManager.getInstance().Publish(new ScreenClickMessage(this, pos));
            isDoubleClick = false;
            // A second press within SingleClickTime seconds and DoubleClickDistance pixels of the
            // first is a double click; with 30 pixels, presses 20 apart count, but presses 40
            // apart start a new pair, and each press has already published a single click.
            if (Time.time - FirstClickTime < SingleClickTime)
            {
                //判断点击的距离差距是否小于一定的距离，小于代表双击
                if (Vector3.Distance(FirstClickPos, pos) < DoubleClickDistance)
                {                 
                    FirstClickTime = 0;
                    // A double click sets UpdateMove back to true.
                    UpdateMove = true;
                    //广播双击事件
                    MessageManager.getInstance().Publish(new ScreenDoubleClickMessage(this, pos));
                    isDoubleClick = true;
                }
            }
            // After a double click the next click starts a new pair.
            FirstClickTime = isDoubleClick ? 0 : Time.time;
            FirstClickPos = pos;
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Lifting the single finger restarts the gravity wait, so tilting has no effect
                // for GravityWaitTime seconds after a touch.
                m_EnableGravityCountDown = GravityWaitTime;
            }
        }

        m_EnableGravityCountDown -= Time.deltaTime;
        // Clamped at 0, so the below-0.001 check in MobilPlayGravity holds while no touch is
        // active.
        if (m_EnableGravityCountDown < 0)
        {
            m_EnableGravityCountDown = 0;
        }

    }
    //给长按行为发送消息
    void longtermAction()
    {
      // Tracking starts once per press: while isTouching is false, the time is taken from
      // realtimeSinceStartup, which ignores Time.timeScale, and the start position is stored.
      if(Input.GetMouseButton(0) ||(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (!isTouching)
            {
                Vector3 pos = Input.mousePosition;
                if (Input.touchCount == 1)
                {
                    pos = Input.GetTouch(0).position;
                }
                isTouching = true;
                firstTouchTime = Time.realtimeSinceStartup;
                startPushPos = pos;
            }
            
        }

      // After 0.8 s of holding, a ScreenClickMessage is sent; if the pointer is still within the
      // drift limit, a long push is published and latched, otherwise this block repeats on each
      // later frame while the press lasts.
      if (isTouching &&!longPushSuccess&& Time.realtimeSinceStartup - firstTouchTime >longtermMax)
       {
            Vector3 pos = Input.mousePosition;
            if (Input.touchCount == 1)
            {
                pos = Input.GetTouch(0).position;
            }
            //广播单击事件
            MessageManager.getInstance().Publish(new ScreenClickMessage(this, pos));
            //只有在一定距离内的longtern划才是longterm
            if (Vector2.Distance(startPushPos,pos)< (moveMaxDis * (Screen.width / 1080f))){
                MessageManager.getInstance().Publish(new ScreenLongPushMessage(this, pos));
                longPushSuccess = true;
            }
            
            
        }
      
      // A press ends when a mouse-only device has the left button up or the single touch ends; a
      // release within the drift limit that was not part of a double click publishes a click
      // release, and a latched long push also publishes its release.
      if ((!Input.touchSupported && !Input.GetMouseButton(0))||(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            if (isTouching)
            {
                Vector3 pos = Input.mousePosition;
                if (Input.touchCount == 1)
                {
                    pos = Input.GetTouch(0).position;
                }
                if(!isDoubleClick&&Vector2.Distance(startPushPos, pos)< (moveMaxDis * (Screen.width / 1080f)))
                    MessageManager.getInstance().Publish(new ScreenClickReleaseMessage(this, pos));
                if (longPushSuccess)
                {
                    MessageManager.getInstance().Publish(new ScreenLongPushReleaseMessage(this, pos));
                }
                // Both flags are reset so the next press starts fresh tracking.
                longPushSuccess = false;
                isTouching = false;
            }
        }
    }

    /* window平台控制
     * 1、鼠标右键控制相机绕物体旋转，并通知更新相机坐标改为false
     * 2、鼠标滑轮控制相机与物体的距离
     * 3、键盘方向键和鼠标中键控制相机坐标移动，并通知更新相机坐标改为true
     */
    void WinPlay()
    {
        // Rotation input is read only while UpdateRotate is true; scale and move input are always
        // read.
        if (UpdateRotate)
        {
            WinRotate();//相机绕物体旋转
        }
        WinScale();//鼠标滑轮控制相机与物体的距离
        WinMove();//相机坐标移动
    }

    /// <summary>
    /// 获取相机相对物体的坐标
    /// </summary>
    void WinRotate()
    {
        if (Input.GetMouseButton(1) && !UI2DTools.IsPointerOverGameObject())
        {
            // Right-drag rotation stops camera movement until a key, a middle-drag or a double
            // click sets UpdateMove again.
            UpdateMove = false;//不更新相机坐标
            m_Rx = Input.GetAxis("Mouse X");
            m_Ry = Input.GetAxis("Mouse Y");
        }
    }
    /// <summary>
    /// 获取相机相对物体的距离-滚轮缩放
    /// </summary>
    void WinScale()
    {
        // The wheel delta replaces, rather than adds to, the scale value for this frame.
        m_ScaleDistance = Input.GetAxis("Mouse ScrollWheel");
    }
    /// <summary>
    /// 获取物体相对相机的坐标-方向键
    /// </summary>
    void WinMove()
    {
        // Held keys add Time.deltaTime each frame, so holding W for one frame of 0.016 s gives
        // m_My -0.016; opposite keys cancel out.
        if (Input.GetKey(KeyCode.UpArrow)||Input.GetKey(KeyCode.W))
        {
            m_My -= Time.deltaTime;
            UpdateMove = true;
        }

        if (Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.S))
        {
            m_My += Time.deltaTime;
            UpdateMove = true;
        }

        if (Input.GetKey(KeyCode.LeftArrow)||Input.GetKey(KeyCode.A))
        {
            m_Mx += Time.deltaTime;
            UpdateMove = true;
        }

        if (Input.GetKey(KeyCode.RightArrow)||Input.GetKey(KeyCode.D))
        {
            m_Mx -= Time.deltaTime;
            UpdateMove = true;
        }

        if (Input.GetMouseButton(2))
        {
            // Middle-drag subtracts the mouse axes, so the move runs opposite to the pointer.
            m_Mx -= Input.GetAxis("Mouse X"); 
            m_My -= Input.GetAxis("Mouse Y");
            UpdateMove = true;
        }
    }


    /// <summary>
    /// 手机平台控制
    /// </summary>
    void MobilePlay()
    {

        // With no touches, the accelerometer drives rotation and gesture handling is skipped.
        if (Input.touchCount <= 0)
        {
            MobilPlayGravity();
            return;
        }

        if(Input.touchCount == 1)
        {
            MobilRotate();
        }

        if (Input.touchCount > 1)
        {
            float tem1_y = Input.touches[0].deltaPosition.y * ScreenRatio;
            float tem2_y = Input.touches[1].deltaPosition.y * ScreenRatio;

            float tem1_x = Input.touches[0].deltaPosition.x * ScreenRatio;
            float tem2_x = Input.touches[1].deltaPosition.x * ScreenRatio;

            float Value1 = Mathf.Abs(tem1_x) + Mathf.Abs(tem2_x);//双指滑动计算的值
            float Value2 = Mathf.Abs(tem1_y) + Mathf.Abs(tem2_y);//双指滑动计算的值

            // Fingers moving the same way on either axis pan by their average delta; x deltas of
            // 10 and 14 give 12, which MobilMove negates.
            if (tem1_y * tem2_y > 0 || tem1_x * tem2_x > 0)
            {//双指同向

                MobilMove((tem1_x + tem2_x) / 2, (tem1_y + tem2_y) / 2);
            }


            // Opposite movement on the axis with the larger total counts as a pinch; the two tests
            // are independent, so one frame can both pan and pinch when the fingers agree on one
            // axis but oppose on the dominant one.
            if ((tem1_x * tem2_x < 0 && Value1 > Value2) || (tem1_y * tem2_y < 0 && Value2 > Value1))
            {//双指逆向滑动

                MobilScale();
            }
        }
    }

    void MobilPlayGravity()
    {
        // Tilt becomes rotation only when enabled and the countdown is at zero; with the default
        // scale of 10, an acceleration of 0.1 gives a delta of 1.
        if (canUseGravity && m_EnableGravityCountDown < 0.001f)
        {
            m_Rx = Input.acceleration.x * m_GravitySpeedScale;
            m_Ry = Input.acceleration.y * m_GravitySpeedScale;
        }
            
    }

    void MobilRotate()
    {
        // A moving single touch rotates unless it is over a UI element.
        if (Input.touches[0].phase == TouchPhase.Moved && !UI2DTools.IsPointerOverGameObject())
        {
            m_Rx = Input.touches[0].deltaPosition.x * ScreenRatio;
            m_Ry = Input.touches[0].deltaPosition.y * ScreenRatio;
        }

    }

    void MobilScale()
    {
        Touch newTouch1 = Input.GetTouch(0);
        Touch newTouch2 = Input.GetTouch(1);

        Vector2 oldTouchPos1 = newTouch1.position - newTouch1.deltaPosition;
        Vector2 oldTouchPos2 = newTouch2.position - newTouch2.deltaPosition;

        //计算老的两点距离和新的两点间距离,变大要放大模型，变小要缩放模型
        float oldTouchDistance = (oldTouchPos1 - oldTouchPos2).magnitude;
        float currentTouchDistance = (newTouch1.position - newTouch2.position).magnitude;

        // Positive when the fingers spread: an old distance of 200 and a new one of 300 give 100 *
        // ScreenRatio.
        m_ScaleDistance = -(oldTouchDistance - currentTouchDistance) * ScreenRatio;

    }

    void MobilMove(float x, float y)
    {
        // Stores the negated pan and turns movement updates on.
        UpdateMove = true;
        m_Mx = -x;
        m_My = -y;
    }

}
