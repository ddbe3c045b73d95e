/*
 * Sequences the high-sugar scene through GaoXueTang messages. A finished bundle download triggers
 * model loading. A loaded model then resets its pose, moves the camera, requests glucose data and
 * attaches ring icon handlers, and an arriving glucose value updates the bar. Both the model-load
 * and glucose handlers call updateDangerIcons, which acts only on every second call, so the icons
 * are set once both have arrived. Subscriptions are kept in messageHandlers and released by
 * Dispose.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Loxodon.Framework;

public class HighSugerFlowController : MonoBehaviour, IHighSugerFlowController
{
    private int TotalStep;
    public bool LoadSceneFinish { get; set; } = true;
    private List<IDisposable> messageHandlers = new List<IDisposable>();

    public void init()
    {
        // currentXueTan stays 0 until a BloodSugerGetEndMessage arrives.
        registMessages();
        TotalStep = 2;
        currentXueTan = 0;
    }

    private void registMessages()
    {
        // Drops any earlier subscriptions so that calling init again leaves one handler per
        // message.
        Dispose();
        Messenger mms = MessageManager.getInstance(MessagerType.GaoXueTang);
        IDisposable mh;
        mh = mms.Subscribe<HighSugerABCompleteMessage>(OnHighSugerABComplete);
        messageHandlers.Add(mh);

        mh = mms.Subscribe<HighSugerModelLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(mh);

        mh = mms.Subscribe<CommonBackBtnClickedMessage>(OnCommonBackBtnClicked);
        messageHandlers.Add(mh);

        mh = mms.Subscribe<BloodSugerGetEndMessage>(OnBloodSugerGetEnd);
        messageHandlers.Add(mh);
    }

    /// <summary>
    /// The icons update once both the model load and the glucose result have ticked. After an
    /// update the count goes back to 2.
    /// </summary>
    private int UpdateIconStatNeedCnt = 2;
    private void OnHighSugerABComplete(HighSugerABCompleteMessage message)
    {
        ContextToolsForHighSuger.getModule<IHighSugerModelLoader>().loadIndvidualModelFromAB();
        // Marks the download step complete in the UI progress, keyed by the sender's type name.
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().updateTotalProgress(message);
    }


    private void OnModelLoadComplete(HighSugerModelLoadCompleteMessage message)
    {
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().updateTotalProgress(message);

        //摄像机移动
        GameObject modelroot = GameObject.Find("modelroot_HighSuger");
        // With no model root, or an empty one, the camera move, icon update, glucose request and
        // icon handlers are all skipped, but the scene is still reported as loaded below.
        if (modelroot != null && modelroot.transform.childCount > 0)
        {
            modelroot.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
            modelroot.transform.GetChild(0).rotation = Quaternion.identity;

            Transform target_initial = SearchObject.FindChild(modelroot.transform, "target_initial");
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, target_initial.localPosition, 30f, target_initial.localRotation, false, 0f));

            // This is the first of the two ticks updateDangerIcons needs; the glucose request
            // below supplies the second through OnBloodSugerGetEnd.
            updateDangerIcons();
            ContextToolsForHighSuger.getModule<IHighSugerDataWebGet>().webGetBloodStatus();
            //创建出图标点事件处理器脚本
            foreach (Transform childicon in SearchObject.FindChild(modelroot.transform, "ring"))
            {
                // Each ring child gets a handler whose object name selects the detail title.
                childicon.gameObject.AddComponent<RingIconPointEventHandler>();
            }
        }

        //血糖模型加载完毕发消息
        LoadSceneFinish = true;
        ToPrimaryAPI.ShowTopBarTitle("高血糖");
        ToPrimaryAPI.InformSceneLoadFinish("4");
        // Requires a SceneLoader_HighSuger in the scene.
        GameObject.FindObjectOfType<SceneLoader_HighSuger>().finishAllRoutin();
    }

    private void OnCommonBackBtnClicked(CommonBackBtnClickedMessage message)
    {
        MyLog.log.DebugFormat("返回按钮被按下");
        MyLog.log.DebugFormat("开始卸载血管场景");
    }

    private float currentXueTan;
    private void OnBloodSugerGetEnd(BloodSugerGetEndMessage message)
    {
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().setHighSugerBarValue(message.bloodSuger);
        // Stored before updateDangerIcons runs, so the icon update uses the new value.
        currentXueTan = message.bloodSuger;
        updateDangerIcons();
    }

    DangerIconStatUpdater dangerUpdater;
    private void updateDangerIcons()
    {
        // Example: the model load moves the count from 2 to 1, and the glucose result moves it
        // from 1 to 0, so icons are set from currentXueTan. A later result on its own only moves
        // the count to 1.
        UpdateIconStatNeedCnt--;
        if (UpdateIconStatNeedCnt == 0)
        {
            UpdateIconStatNeedCnt = 2;
            // Created lazily on the first update, by which point the model root its constructor
            // looks up already exists.
            if (dangerUpdater == null)
            {
                dangerUpdater = new DangerIconStatUpdater();
            }
            dangerUpdater.setIconStat(currentXueTan);
        }
    }

    #region IDisposable Support
    public void Dispose()
    {
        foreach (var handle in messageHandlers)
        {
            handle.Dispose();
        }
        messageHandlers.Clear();
    }
    #endregion
}
