/*
 * Drives a spherical stencil mask. Every LateUpdate it publishes the ball's viewport position and
 * its scale-derived radius as global shader values. Start loads the per-gender atlas JSON, hides
 * the ball at zero scale and subscribes to four screen input messages. OnDestroy disposes those
 * subscriptions. Scale changes run as DOTween tweens. The isFrezing flag gates most moves and
 * scales. A double click on the mask collider toggles freeze, a single click schedules the
 * full-body encyclopedia for the current target, and a long press drags the ball until release,
 * when it returns to where the drag began.
 */
using DG.Tweening;
using LitJson;
using System;
using System.IO;
using UnityEngine;

public class StencilMaskBallController : MonoBehaviour
{
    #region 奇怪的变量
    public float moveTime = 0.5f;
    public float scaletoShader = 0.1f;
    private float defaultScale = 0.3f;
    private float scaleTime = 0.5f;
    private float waikuangRotateSpeed = 15f;
    #endregion
    #region 记录系数
    /// <summary>
    /// Last target passed to getScaleTarget; used both for the normal scale and as the JSON key
    /// when opening the encyclopedia.
    /// </summary>
    private string curTarget = "";
    private string datapath;
    private Vector3 prevScale = Vector3.zero;
    #endregion
    private GameObject helixMaskTree;
    private Transform targetNode;
    private Transform waikuang;

    private Loxodon.Framework.Messaging.Messenger messenger;
    private System.IDisposable msghandler;
    private System.Collections.Generic.List<System.IDisposable> handlerList;

    public bool isFrezing = false;


    private JsonData defData;
    // Use this for initialization
    void Start()
    {
        // The JSON is read once here and indexed later as defData[gender][curTarget].
        datapath = Path.Combine(Application.streamingAssetsPath, "DataFiles", "FullBodySystemAtlas.json");
        defData = FileRead.GetJson(datapath);
        // Starts invisible; moveTo or show give it a size.
        this.transform.localScale = Vector3.zero;
        waikuang = this.transform.Find("toushikuang/WaiKuang");//找到必要的子物体
        //handle of messager
        if (handlerList == null)
        {
            handlerList = new System.Collections.Generic.List<System.IDisposable>();
        }
        messenger = MessageManager.getInstance();
        msghandler = messenger.Subscribe<ScreenDoubleClickMessage>(OnScreenDoubleClicked);
        handlerList.Add(msghandler);
        msghandler = messenger.Subscribe<ScreenClickReleaseMessage>(OnScreenClickReleased);
        handlerList.Add(msghandler);
        msghandler = messenger.Subscribe<ScreenLongPushMessage>(OnScreenLongPushStart);
        handlerList.Add(msghandler);
        msghandler = messenger.Subscribe<ScreenLongPushReleaseMessage>(OnScreenLongPushRelease);
        handlerList.Add(msghandler);

        isFrezing = false;
    }

    private void OnDestroy()
    {
        //remove handle of messager
        foreach (IDisposable h in handlerList)
        {
            h.Dispose();
        }
        handlerList = null;
    }

    private bool followMouse = false;
    void LateUpdate()
    {
       
            
        // Keeps the ball's current screen depth when converting the pointer back to world space,
        // so dragging moves it in a plane facing the camera. A single touch takes priority over
        // the mouse position.
        if (followMouse)
        {
            Vector3 mousepos = Input.mousePosition;

            if(Input.touchCount==1)
            {
                mousepos = Input.GetTouch(0).position;
            }

            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 m_CurrentMousePos = new Vector3(mousepos.x, mousepos.y, screenPos.z);
            Vector3 v3 = Camera.main.ScreenToWorldPoint(m_CurrentMousePos);
            transform.position = v3;
        }


        waikuang.Rotate(Vector3.forward, Time.deltaTime * waikuangRotateSpeed);//水平旋转

        // The radius follows the scale. At the default scale of 0.3 it is 0.3 × 0.1 = 0.03, and
        // after scaleToLarge's 5 it becomes 0.5. Only localScale.x is used.
        Shader.SetGlobalVector("_MaskCenter", Camera.main.WorldToViewportPoint(transform.position));
        Shader.SetGlobalFloat("_MaskRadius", transform.localScale.x * scaletoShader);
    }

    private Tweener scaleHandler;
    /// <summary>
    /// Only the newest tween is kept in scaleHandler, so cancelScale can stop that one alone.
    /// </summary>
    void doScaleXY(Transform tran, Vector3 target, float time, TweenCallback _onComplete)
    {//缩放到指定大小,回调
        Vector3 tovec = new Vector3(target.x, target.y, 1);
        scaleHandler = tran.DOScale(target, time);
        if (null != _onComplete)
        {
            scaleHandler.onComplete = _onComplete;
        }
    }

    private void cancelScale()
    {
        if(scaleHandler!=null)
        {
            scaleHandler.Kill();
        }
    }




    /// <summary>
    /// prevScale is read before the running tween is killed, so restoreFromFreeze returns to the
    /// size the ball had at that moment, even mid-tween. Helix input is disabled before
    /// HelixLineRoot is deactivated.
    /// </summary>
    public void changeToFreeze()
    {
        if (helixobj == null)
        {
            helixobj = GameObject.Find("HelixLineRoot");
        }
        isFrezing = true;
        helixobj.GetComponentInChildren<HelixLineRender>().disableControlByInput();
        SearchObject.FindChild(this.transform, "WaiKuang").gameObject.GetComponent<MeshRenderer>().material.SetColor("_UnlitColor", new Color(0.184f, 0.776f, 1f));
        prevScale = transform.localScale;
        cancelScale();
        doScaleXY(this.transform, 0.7f * Vector3.one, scaleTime, () => { isFrezing = true; });
        helixobj.SetActive(false);
    }
    /// <summary>
    /// Cached because GameObject.Find does not return inactive objects, and changeToFreeze
    /// deactivates this one.
    /// </summary>
    private GameObject helixobj;
    private Vector3 prevLocation;

    public void restoreFromFreeze()
    {
        if (helixobj == null)
        {
            helixobj = GameObject.Find("HelixLineRoot");
        }
        isFrezing = false;
        // The true argument lets the lookup reach the renderer while HelixLineRoot is still
        // inactive.
        helixobj.GetComponentInChildren<HelixLineRender>(true).enableControlByInput();
        SearchObject.FindChild(this.transform, "WaiKuang").gameObject.GetComponent<MeshRenderer>().material.SetColor("_UnlitColor", Color.white);
        cancelScale();
        doScaleXY(this.transform, prevScale, scaleTime, () => { isFrezing = false; });
        helixobj.SetActive(true);
    }

    /// <summary>
    /// The collider is switched off for the enlarge. When the tween completes, hideUIOnly hides the
    /// first child, and restoreToNormal later turns the collider back on.
    /// </summary>
    public void scaleToLarge()
    {
        if (isFrezing == true)
        {
            return;
        }
        this.transform.Find("toushikuang/StencilMaskCollider").gameObject.GetComponent<SphereCollider>().enabled = false;
        doScaleXY(this.transform, 5f * Vector3.one, scaleTime, hideUIOnly);
    }

    public void restoreToNormal()
    {
        cancelScale();
        doScaleXY(this.transform, getScaleTarget(curTarget) * Vector3.one, scaleTime, restoreCollider);
    }
    public void fadeout()
    {
        if (isFrezing == true)
        {
            return;
        }
        doScaleXY(this.transform, Vector3.zero, scaleTime, null);
    }

   

    /// <summary>
    /// getScaleTarget runs before the freeze check, so curTarget changes even when the move is
    /// refused. Without an "EmptyMarkStencilMask" object the ball only rescales. The child named
    /// after the target must exist under it for the move.
    /// </summary>
    public void moveTo(string target)
    {
        MyLog.log.DebugFormat("moveto参数：{0}", target);
        Vector3 tarscale = getScaleTarget(target) * Vector3.one;
        if (isFrezing == true)
        {
            return;
        }
        doScaleXY(this.transform, tarscale, scaleTime, null);

        if (helixMaskTree == null)
        {
            helixMaskTree = GameObject.Find("EmptyMarkStencilMask");
        }
        if (helixMaskTree == null)
        {
            return;
        }
        targetNode = SearchObject.FindChild(helixMaskTree.transform, target);
        this.transform.DOMove(targetNode.position, moveTime);
    }

    /// <summary>
    /// Also records name as curTarget. Unknown names fall back to defaultScale 0.3; for example,
    /// "kidney_" gives 0.4 and "eye" gives 0.2.
    /// </summary>
    private float getScaleTarget(string name)
    {
        float ret = defaultScale;
        curTarget = name;
        switch (name)
        {
            case "nerve"://神经系统
                ret = 0.25f;
                break;
            case "Reproduction_":
                ret = 0.25f;
                break;
            case "kidney_":
                ret = 0.4f;
                break;
            case "stomach"://消化系统
                ret = 0.4f;
                break;
            case "wholeBody"://躯体
                ret = 0.3f;
                break;
            case "lung"://呼吸系统
                ret = 0.3f;
                break;
            case "incretion"://内分泌系统
                ret = 0.3f;
                break;
            case "heart":
                ret = 0.3f;
                break;
            case "earv":
                ret = 0.2f;
                break;
            case "eye":
                ret = 0.2f;
                break;
            case "oral"://口腔系统
                ret = 0.2f;
                break;
            default:
                ret = defaultScale;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Setting isFrezing locks out moveTo, fadeout, scaleToLarge and click handling until show
    /// clears it.
    /// </summary>
    public void hide()
    {
        this.transform.Find("toushikuang/StencilMaskCollider").gameObject.GetComponent<SphereCollider>().enabled = false;
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.localScale = new Vector3(0, 0, 0);
        isFrezing = true;
    }
    public void hideUIOnly()
    {
        this.transform.Find("toushikuang/StencilMaskCollider").gameObject.GetComponent<SphereCollider>().enabled = false;
        this.transform.GetChild(0).gameObject.SetActive(false);
    }
    public void restoreCollider()
    {
        this.transform.Find("toushikuang/StencilMaskCollider").gameObject.GetComponent<SphereCollider>().enabled = true;
    }
    public void show(bool needEnableCollider)
    {
        if (needEnableCollider)
        {
            restoreCollider();
        }
        this.transform.GetChild(0).gameObject.SetActive(true);
        this.restoreToNormal();
        isFrezing = false;
    }






    #region 处理启动FullBody等一系列问题
    /// <summary>
    /// Taps over UI are ignored. Cancelling the pending single-click call stops the encyclopedia
    /// from opening when the first tap of a double click has already scheduled it.
    /// </summary>
    private void OnScreenDoubleClicked(ScreenDoubleClickMessage msg)
    {
        Ray ray = Camera.main.ScreenPointToRay(msg.Position);
        RaycastHit hit;

        bool isovergameObj = UI2DTools.IsPointerOverGameObject();

        if (Physics.Raycast(ray, out hit) && !isovergameObj)
        {
            MyLog.log.DebugFormat("双击按下 StentilMaskBallController: pos = {0}", msg.Position);
            if (hit.collider.gameObject.name == "StencilMaskCollider")
            {
                this.CancelInvoke("startShowFullBodyUI");
                if (isFrezing == true)
                {
                    this.restoreFromFreeze();
                }
                else
                {
                    this.changeToFreeze();
                }
            }
        }
    }

    /// <summary>
    /// Opening is delayed past the input manager's single-click window plus 0.1 seconds. With a
    /// window of 0.5 it fires at 0.6 seconds, which gives a double click time to cancel it. The
    /// method is invoked by its name string, so renaming it breaks this call.
    /// </summary>
    void OnScreenClickReleased(ScreenClickReleaseMessage msg)
    {
        if (isFrezing == true)
        {
            return;
        }
        bool isovergameObj = UI2DTools.IsPointerOverGameObject(); ;

        Ray ray = Camera.main.ScreenPointToRay(msg.Position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (!isovergameObj)
            {
                if (hit.collider.gameObject.name == "StencilMaskCollider")
                {
                    MyLog.log.DebugFormat("点击了透视球，准备启动百科！当前系统={0}", curTarget);
                    float delay = GameObject.FindObjectOfType<InputManager>().SingleClickTime;//双击效果生效延迟0.5秒 ，主动加上弹出输入延迟
                    this.CancelInvoke("startShowFullBodyUI");
                    this.Invoke("startShowFullBodyUI", delay + 0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Camera rotation by input is paused while the ball follows the pointer, and the start
    /// position is kept for the return.
    /// </summary>
    private void OnScreenLongPushStart(ScreenLongPushMessage msg)
    {
        Ray ray = Camera.main.ScreenPointToRay(msg.Position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.name == "StencilMaskCollider")
        {
            prevLocation = this.transform.position;
            GameObject.FindObjectOfType<InputManager>().UpdateRotate = false;
            this.followMouse = true;
        }
    }

    void restoreToPrevStat()
    {
        this.transform.position = prevLocation;
        GameObject.FindObjectOfType<InputManager>().UpdateRotate = true;
        this.CancelInvoke("restoreToPrevStat");
    }

    /// <summary>
    /// The ball tweens back over 1 second, then restoreToPrevStat snaps it exactly to the saved
    /// position and re-enables rotation, so a drag never leaves the ball moved.
    /// </summary>
    void OnScreenLongPushRelease(ScreenLongPushReleaseMessage msg)
    {
        if (!this.followMouse)
        {
            return;
        }
        this.followMouse = false;
        this.transform.DOMove(prevLocation, 1f);
        this.Invoke("restoreToPrevStat", 1f);
    }


    //启动FullBody
    public void startShowFullBodyUI()
    {
        Gender gender = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData().Gender;
        ToPrimaryAPI.ShowFullBodyPedia((defData[gender.ToString()][curTarget]).ToString());
    }
    #endregion
}
