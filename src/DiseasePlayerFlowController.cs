/*
 * Drives the loading sequence through the default messenger. When the asset bundle finishes
 * downloading, it starts the model load and counts one progress step. When the model finishes
 * loading, it counts a step, places the model, aims the camera at "target_initial", re-arms
 * LoadSceneFinish, and reports completion to the native side and the scene loader. A back press at
 * a camera level above 0 closes the detail panels and restores the initial view. init can run
 * again on every refresh, because registMessages drops the old subscriptions first.
 */
using Loxodon.Framework.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiseasePlayerFlowController : MonoBehaviour, IDiseasePlayerFlowController
{
    private List<IDisposable> messageHandlers = new List<IDisposable>();
    // Starts as true so the first runMainRoutine starts the download; a refresh's init leaves it.
    public bool LoadSceneFinish { get; set; } = true;
    private int TotalStep;

    public void init()
    {
        registMessages();
        TotalStep = 2;
    }

    private void registMessages()
    {
        // Dispose comes first so that repeated init calls on refresh do not stack duplicate
        // handlers for the same message.
        Dispose();
        messageHandlers.Clear();
        Messenger mgr = MessageManager.getInstance();
        IDisposable handler = mgr.Subscribe<HighBloodABCompleteMessage>(OnHighBloodABComplete);
        messageHandlers.Add(handler);
        handler = mgr.Subscribe<HighBloodModelLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(handler);
        handler = mgr.Subscribe<CommonBackBtnClickedMessage>(OnCommonBackBtnClicked);
        messageHandlers.Add(handler);
    }

    /// <summary>
    /// 血管AB文件下载完毕
    /// </summary>
    /// <param name="message"></param>
    private void OnHighBloodABComplete(HighBloodABCompleteMessage message)
    {
        // The model loader takes its bundle path from the downloader
        // (HighbloodModelLoader.getABFullPath), so the download has to finish before this call.
        ContextToolsForDiseasePlayer.getModule<IHighbloodModelLoader>().loadIndvidualModelFromAB();
        ContextToolsForDiseasePlayer.getModule<IBloodUI2DManager>().updateTotalProgress(message);
    }

    /// <summary>
    /// 血管模型加载完毕
    /// </summary>
    /// <param name="message"></param>
    private void OnModelLoadComplete(HighBloodModelLoadCompleteMessage message)
    {
        // Progress is counted before the model checks, so the step still counts when
        // modelroot_DPlayer is missing.
        ContextToolsForDiseasePlayer.getModule<IBloodUI2DManager>().updateTotalProgress(message);
        GameObject modelroot = GameObject.Find("modelroot_DPlayer");
        if (modelroot != null)
        {
            // Only the first child is reset. With no children, the camera is not moved, but
            // loading still finishes.
            if (modelroot.transform.childCount > 0)
            {
                modelroot.transform.GetChild(0).localPosition = new Vector3(0, 0, 0);
                modelroot.transform.GetChild(0).rotation = Quaternion.identity;
                // 设置摄像机
                Transform trans = SearchObject.FindChild(modelroot.transform, "target_initial");
                MessageManager.getInstance().Publish(new MoveCameraMessage(this, trans.localPosition, 30f, trans.localRotation));
            }
        }
        // This re-arms the download gate, so the next runMainRoutine starts a new bundle download.
        LoadSceneFinish = true;
        // 显示topBar
        ToPrimaryAPI.ShowTopBarTitle("慢病管理");
        // 关掉进度条
        ToPrimaryAPI.InformSceneLoadFinish("2");

        GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().finishAllRoutin();
    }

    private void OnCommonBackBtnClicked(CommonBackBtnClickedMessage message)
    {
        MyLog.log.DebugFormat("返回按钮被按下");
        IBlood3DUIManager mgr3d = ContextToolsForDiseasePlayer.getModule<IBlood3DUIManager>();
        MyLog.log.DebugFormat("当前层级={0}", mgr3d.CameraLevel);
        // At level 0, the method only logs and returns.
        if (mgr3d.CameraLevel == 0)
        {
            //直接退出了
            MyLog.log.DebugFormat("开始卸载血管场景");
            return;
        }
        else
        {
            MyLog.log.DebugFormat("回到初始摄像机视角！");
            // The level is reset first, so a second back press takes the level-0 branch.
            mgr3d.CameraLevel = 0;
            BloodUI2DManager.closeBloodInfoUI();
            BloodUI2DManager.closeCurrentCameraStat();
            ContextToolsForDiseasePlayer.getModule<IBlood3DUIManager>().showAll3DButtons();
            ToPrimaryAPI.ShowTopBarTitle("慢病管理");
            BloodUI2DManager.ShowIcon();
            ContextToolsForDiseasePlayer.getModule<IBlood3DUIManager>().toggleXueYeActive(true);
            GameObject modelroot = GameObject.Find("modelroot_DPlayer");
            // This requires modelroot_DPlayer and its target_initial child to exist.
            Transform trans = SearchObject.FindChild(modelroot.transform, "target_initial");
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, trans.localPosition, 30f, trans.localRotation));
            MyLog.log.DebugFormat("回到初始摄像机视角！处理完毕！");
        }
    }

    public void Dispose()
    {
        foreach (IDisposable handler in messageHandlers)
        {
            handler.Dispose();
        }
        // The list is cleared, so a later registMessages or Dispose does not dispose the same
        // subscriptions again.
        messageHandlers.Clear();
    }
}
