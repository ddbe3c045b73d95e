/*
 * Tracks the scene's initial loading. It subscribes to three messages and counts down two steps,
 * one for the finished download and one for the loaded model. When both are done it marks the
 * scene finished and calls finishAllRoutin on SceneLoader_DGuide. It also handles the shared back
 * button by returning the hot-area manager to the top level and resetting the UI with
 * ResetSceneState. Dispose releases the subscriptions.
 */
using Loxodon.Framework.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 哪疼点哪场景流程控制
/// </summary>
public class DGuideFlowControl : MonoBehaviour, IDGuideFlowControl
{
    List<IDisposable> messageHandlers = new List<IDisposable>();
    /// <summary>
    /// Steps still outstanding; it is reset to 2 on reaching zero, so the next reload counts again.
    /// </summary>
    int DGuideTotalStep;
    public bool DGuideSceneFinish { get; set; }
    public void init()
    {
        // True means no load is in progress, and the starter's checkNeedRebuidScene only rebuilds
        // while it is true.
        DGuideSceneFinish = true;
        registMessages();
        DGuideTotalStep = 2;
    }

    void registMessages()
    {
        messageHandlers.Clear();
        var messenger = MessageManager.getInstance();
        var handler = messenger.Subscribe<DGuideABCompleteMessage>(OnDGuideABComplete);
        messageHandlers.Add(handler);

        handler = messenger.Subscribe<DGuideModelLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(handler);

        handler = messenger.Subscribe<CommonBackBtnClickedMessage>(OnCommonBackBtnClicked);
        messageHandlers.Add(handler);

    }
    void updateTotalProgress(string name)
    {
        DGuideTotalStep--;
        MyLog.log.DebugFormat("{0}的处理结束!", name);
        if (DGuideTotalStep == 0)
        {
            MyLog.log.DebugFormat("=====哪疼点哪初始加载处理结束!=====");
            DGuideTotalStep = 2;
            DGuideSceneFinish = true;
            FindObjectOfType<SceneLoader_DGuide>().finishAllRoutin();
        }
    }

    private void OnDGuideABComplete(DGuideABCompleteMessage message)
    {
        var gender = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData().Gender;
        // Starts loading the model from the downloaded bundle; its completion arrives as
        // DGuideModelLoadCompleteMessage, which counts the second step.
        ContextToolsForDiseaseGuide.getModule<IDGuideModelLoader>().loadIndvidualModelFromAB();

        updateTotalProgress("哪疼点哪AB包下载完毕");
    }

    private void OnModelLoadComplete(DGuideModelLoadCompleteMessage message)
    {
        // Counted before the hot areas are enabled, so when this is the last step finishAllRoutin
        // runs before setCanUse.
        updateTotalProgress("模型加载完毕");

        ContextToolsForDiseaseGuide.getModule<IHotAreaModelManager>().setCanUse();

        MessageManager.getInstance().Publish(new DGuideMainLevelUIShowMessage(this,true,true));

        //发送场景加载完毕消息
        ToPrimaryAPI.InformSceneLoadFinish("3");
    }

    /// <summary>
    /// 通用返回按钮被按下的消息
    /// </summary>
    /// <param name="message"></param>
    private void OnCommonBackBtnClicked(CommonBackBtnClickedMessage message)
    {
        MyLog.log.DebugFormat("返回按钮被按下");
        // Back is handled only when the hot-area manager is below the top level; at level 0
        // nothing happens.
        IHotAreaModelManager manager = ContextToolsForDiseaseGuide.getModule<IHotAreaModelManager>();
        //如果位置在第二层及更深层级里
        if(manager.getCurrentLeve() != 0)
        {
            manager.doBackBtn();
            ToPrimaryAPI.ShowTopBarTitle("哪疼点哪-AI自诊");
            ResetSceneState();
        }
    }

    void doUnloadSceneLater()
    {
        FindObjectOfType<SceneLoader_DGuide>().UnloadSubScene();
    }

    public void Dispose()
    {
        foreach (var handler in messageHandlers)
        {
            handler.Dispose();
        }
    }

    public void ResetSceneState()
    {
        MessageManager.getInstance().Publish(new DGuideMainLevelUIShowMessage(this, false, true));
        //很重要！撤销对摄像机的限制
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, true));

        //清空右下角列表
        UILine uiLine = Camera.main.GetComponent<UILine>();
        // Empties the line endpoints and destroys each listed UI line item, then clears the shared
        // static list so no item outlives a back press or reload.
        uiLine.mainPoint = new GameObject[0];
        uiLine.points = new GameObject[0];
        for (int i = 0; i < UILineItem.UIList.Count; i++)
        {
            Destroy(UILineItem.UIList[i]);
        }
        UILineItem.UIList.Clear();

    }
}
