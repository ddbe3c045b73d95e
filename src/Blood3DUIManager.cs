/*
 * Builds three clickable 3D buttons on the loaded blood model and switches the scene into one of
 * three views, xueya, xueye or xueguan, when a button is hit or a DoButtonSelectWorkMessage
 * arrives. init subscribes to three messages. The model-load message finds modelroot_DPlayer and
 * creates the buttons under its view01, view02 and view03 nodes. Hit messages and select messages
 * both end in doButtonWork, which updates the 2D panel, the top bar title and the camera state,
 * hides the buttons and publishes a MoveCameraMessage towards a target node. init has to run
 * before the model-load message is published, or no buttons are made; Dispose ends the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Loxodon.Framework.Messaging;
using UnityEngine.Events;

/// <summary>
/// 血压模型中的3D按钮管理
/// </summary>
public class Blood3DUIManager : MonoBehaviour, IBlood3DUIManager
{
    /// <summary>
    /// These names are given to the created buttons and are also matched against the hit object's
    /// name in On3DUIHitSuccess, so both uses must change together.
    /// </summary>
    string btn1_name = "bloodpressure_3dbtn";
    string btn2_name = "bloodliquid_3dbtn";
    string btn3_name = "bloodpipe_3dbtn";
    /// <summary>
    /// Subscription tokens from registMessages; Dispose ends and empties them.
    /// </summary>
    List<IDisposable> messageHandlers = new List<IDisposable>();

    /// <summary>
    /// Null until init3DUI runs, which is why hideAll3DButtons and showAll3DButtons check each one.
    /// </summary>
    GameObject btn1;
    GameObject btn2;
    GameObject btn3;

    /// <summary>
    /// Set only when the model-load message arrives; doButtonWork reads its target nodes from it,
    /// so the model has to be loaded first.
    /// </summary>
    GameObject ModelRoot;

    /// <summary>
    /// Starts at 0 from init; doButtonWork sets it to 1 on any view change that FakeData mode does
    /// not block.
    /// </summary>
    int m_CameraLevel;
    public int CameraLevel { get => m_CameraLevel; set => m_CameraLevel = value; }

    // Use this for initialization
    public void init()
    {
        registMessages();
        CameraLevel = 0;
    }

    public int getCurCameraLevel()
    {
        return CameraLevel;
    }

    private void registMessages()
    {
        // A second init disposes the old tokens first.
        Dispose();
        messageHandlers.Clear();
        Messenger messenger = MessageManager.getInstance();

        IDisposable token = messenger.Subscribe<HighBloodModelLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(token);
        //监听模型点击事件
        token = messenger.Subscribe<ModelHitSuccessMessage>(On3DUIHitSuccess);
        messageHandlers.Add(token);
        //监听代码点击按钮事件
        token = messenger.Subscribe<DoButtonSelectWorkMessage>(OnDoButtonSelectWork);
        messageHandlers.Add(token);
    }

    public void OnDoButtonSelectWork(DoButtonSelectWorkMessage message)
    {
        doButtonWork(message.type);
    }

    public void doButtonWork(bloodShowType showtype)
    {
        // The work mode is looked up on every call, from the scene's SceneLoader_DiseasePlayer
        // object.
        WorkMode_Blood workmod = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().workmode;

        switch (showtype)
        {
            case bloodShowType.xueya://高血压

                MyLog.log.Debug("血压");
                this.m_CameraLevel = 1;
                BloodUI2DManager.showBloodInfoUI(BloodInfoUIType.XUEYA);
                BloodUI2DManager.CloseIcon();
                // Camera state numbers do not follow button order: xueya sets 2, xueye sets 1 and
                // xueguan sets 3.
                BloodUI2DManager.setCurrentCameraStat(2);
                ToPrimaryAPI.ShowTopBarTitle("血压");
                hideAll3DButtons();
                this.toggleXueYeActive(true);

                // Only the target's local position and rotation are sent, so the pose is relative
                // to target_1's parent, not a world pose.
                Transform xueya_target = SearchObject.FindChild(ModelRoot.transform, "target_1");
                MessageManager.getInstance().Publish(new MoveCameraMessage(this, xueya_target.localPosition, 12, xueya_target.localRotation));


                break;
            case bloodShowType.xueye://血液

                MyLog.log.Debug("血液");

                // In FakeData mode the blood view is locked: the camera level and the view stay as
                // they are, and only the purchase page opens.
                if (workmod == WorkMode_Blood.FakeData)
                {
                    MyLog.log.Debug("假数据模式！显示购买页");
                    ToPrimaryAPI.ShowBuyServicePage();
                }
                else
                {
                    this.m_CameraLevel = 1;
                    BloodUI2DManager.showBloodInfoUI(BloodInfoUIType.XUEYE);
                    this.toggleXueYeActive(true);
                    BloodUI2DManager.CloseIcon();
                    BloodUI2DManager.setCurrentCameraStat(1);
                    ToPrimaryAPI.ShowTopBarTitle("血液");
                    hideAll3DButtons();
                    Transform xueye_target = SearchObject.FindChild(ModelRoot.transform, "target_2");
                    MessageManager.getInstance().Publish(new MoveCameraMessage(this, xueye_target.localPosition, 12, xueye_target.localRotation));
                }

                break;
            case bloodShowType.xueguan://血管

                MyLog.log.Debug("血管");
                // Same FakeData gate as xueye; the xueya case above has no gate and always
                // switches view.
                if (workmod == WorkMode_Blood.FakeData)
                {
                    MyLog.log.Debug("假数据模式！显示购买页");
                    ToPrimaryAPI.ShowBuyServicePage();
                }
                else
                {
                    this.m_CameraLevel = 1;
                    BloodUI2DManager.setCurrentCameraStat(3);
                    ToPrimaryAPI.ShowTopBarTitle("血管");
                    this.hideAll3DButtons();
                    BloodUI2DManager.showBloodInfoUI(BloodInfoUIType.XUEGUAN);
                    // Unlike the other two views, xueguan hides the hongXueqiu object.
                    this.toggleXueYeActive(false);
                    BloodUI2DManager.CloseIcon();
                    Transform xueguan_target = SearchObject.FindChild(ModelRoot.transform, "target_3");
                    MessageManager.getInstance().Publish(new MoveCameraMessage(this, xueguan_target.localPosition, 12, xueguan_target.localRotation));

                }
                break;
        }
        
    }



    private void On3DUIHitSuccess(ModelHitSuccessMessage message)
    {

        WorkMode_Blood workmod = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().workmode;
        // Routing is by GameObject name only; a hit on an object whose name matches none of the
        // three is ignored.
        string hitName = message.HitTarget.name;

        if (hitName == btn1_name) //高血压
        {
            doButtonWork(bloodShowType.xueya);
        }
        else if (hitName == btn2_name)//血液
        {
            doButtonWork(bloodShowType.xueye);
        }
        else if (hitName == btn3_name)//血管
        {
            doButtonWork(bloodShowType.xueguan);
        }
    }

    public void toggleXueYeActive(bool isActive)
    {
        // Looks the model root up by name on each call instead of using ModelRoot, then searches
        // it for hongXueqiu.
        GameObject hongXue = SearchObject.FindChild(GameObject.Find("modelroot_DPlayer").transform, "hongXueqiu").gameObject;
        hongXue.SetActive(isActive);
    }

    private void OnModelLoadComplete(HighBloodModelLoadCompleteMessage msg)
    {
        // GameObject.Find returns null when the root is missing or inactive, and init3DUI then
        // creates no buttons.
        ModelRoot = GameObject.Find("modelroot_DPlayer");
        init3DUI();
    }

    public void hideAll3DButtons()
    {

        // The null checks let this run before the buttons exist.
        if (btn1 != null)
        {
            btn1.SetActive(false);
        }
        if (btn2 != null)
        {
            btn2.SetActive(false);
        }
        if (btn3 != null)
        {
            btn3.SetActive(false);
        }
    }

    public void showAll3DButtons()
    {

        if (btn1 != null)
        {
            btn1.SetActive(true);
        }
        if (btn2 != null)
        {
            btn2.SetActive(true);
        }
        if (btn3 != null)
        {
            btn3.SetActive(true);
        }
    }

    private void init3DUI()
    {
        WorkMode_Blood workmod = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().workmode;
        if (ModelRoot != null)
        {
            //高血压按钮
            Transform view_xueya = SearchObject.FindChild(ModelRoot.transform, "view01");
            btn1 = load3DUIPrefab();
            // Zeroing the world position while the button has no parent, then parenting it with
            // worldPositionStays false, leaves the button at its view node's local origin.
            btn1.transform.position = Vector3.zero;
            btn1.transform.SetParent(view_xueya, false);
            // This name is what On3DUIHitSuccess matches.
            btn1.name = btn1_name;
            Sprite spr_circle1 = Resources.Load<Sprite>("Sprite/ManBing/circle2");
            // The sprite goes on the first child's SpriteRenderer, so the prefab needs one there.
            btn1.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spr_circle1;

            //血液按钮
            Transform view_xueye = SearchObject.FindChild(ModelRoot.transform, "view02");
            btn2 = load3DUIPrefab();
            btn2.transform.position = Vector3.zero;
            btn2.transform.SetParent(view_xueye, false);
            btn2.name = btn2_name;
            Sprite spr_circle2;
            // In FakeData mode the two gated views show the lock sprite; btn1 always uses circle2.
            if (workmod == WorkMode_Blood.FakeData)
            {
                spr_circle2 = Resources.Load<Sprite>("Sprite/ManBing/lock");
            }
            else
            {
                spr_circle2 = Resources.Load<Sprite>("Sprite/ManBing/circle1");
            }
            btn2.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spr_circle2;

            //血管按钮
            Transform view_xueguan = SearchObject.FindChild(ModelRoot.transform, "view03");
            btn3 = load3DUIPrefab();
            btn3.transform.position = Vector3.zero;
            btn3.transform.SetParent(view_xueguan, false);
            btn3.name = btn3_name;
            Sprite spr_circle3;
            if (workmod == WorkMode_Blood.FakeData)
            {
                spr_circle3 = Resources.Load<Sprite>("Sprite/ManBing/lock");
            }
            else
            {
                spr_circle3 = Resources.Load<Sprite>("Sprite/ManBing/circle3");
            }

            btn3.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spr_circle3;
        }
    }

    private GameObject load3DUIPrefab()
    {
        // Loads and instantiates the prefab on each call, and adds LookatCamera to every copy.
        GameObject prefab = Resources.Load<GameObject>("Prefeb/UI/3D/BloodShow3DBtn");
        GameObject btn = GameObject.Instantiate<GameObject>(prefab);
        btn.AddComponent<LookatCamera>();
        return btn;
    }

    public void Dispose()
    {
        foreach (var token in messageHandlers)
        {
            token.Dispose();
        }
        // Clearing after disposing means a second Dispose call does nothing.
        messageHandlers.Clear();
    }
}
