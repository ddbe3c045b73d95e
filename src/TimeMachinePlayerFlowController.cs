/*
 * Drives the loading sequence through messages. A finished bundle download triggers the model
 * load. A finished model load marks the scene ready, informs the host app and completes the scene
 * loader. Each completion also marks its sender's step done in the UI2D progress, and the
 * subscriptions are kept in a list so Dispose can cancel them.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

using Loxodon.Framework.Messaging;
using LitJson;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Loxodon.Log;
using Rectangle = UnityEngine.Rect;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Loxodon.Framework.Asynchronous;
using UnityEngine.Networking;
using System.Security.Cryptography;
 
public class TimeMachinePlayerFlowController : MonoBehaviour, ITimeMachinePlayerFlowController, IDisposable
{
    /// <summary>
    /// Gates runMainRoutine. The download only starts while this is true. It starts true, is set
    /// false during loading and back to true once the model is loaded; init leaves it as it is.
    /// </summary>
    public bool LoadSceneFinish { get; set; } = true;//场景是否加载完成

    /// <summary>
    /// Set to 2 by init, the same step count the UI2D manager gives its ProgressCaculator.
    /// </summary>
    int TotalStep;
    List<IDisposable> messageHandlers=new List<IDisposable>();
    public void Dispose()
    {
        foreach (IDisposable messageHandler in messageHandlers)
        {
            messageHandler.Dispose();
        }
        // Clearing the list lets init run again without disposing old handlers a second time.
        messageHandlers.Clear();
    }

    public void init()
    {
        registMessages();
        TotalStep = 2;
    }

    private void registMessages()
    {
        // Dropping earlier subscriptions first keeps a repeated init from delivering each message
        // twice.
        Dispose();
        Messenger manager = MessageManager.getInstance();
        IDisposable handler = manager.Subscribe<TimeMachineABCompleteMessage>(OnTimeMachineABComplete);
        messageHandlers.Add(handler);
        handler = manager.Subscribe<TimeMachineModelLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(handler);
        handler = manager.Subscribe<CommonBackBtnClickedMessage>(OnCommonBackBtnClicked);//20190817 外部带参数打开百科
        messageHandlers.Add(handler);
    }

    private void OnCommonBackBtnClicked(CommonBackBtnClickedMessage obj)
    {
    }

    private void OnModelLoadComplete(TimeMachineModelLoadCompleteMessage message)
    {
        MyLog.log.Debug("时光机模型加载完成");
        // Reopens the gate so the next runMainRoutine can start a new download.
        LoadSceneFinish = true;
        ToPrimaryAPI.ShowTopBarTitle("时光机");
        ToPrimaryAPI.InformSceneLoadFinish("0000");
        // FindObjectOfType needs an active SceneLoader_TimeMachine in the scene.
        GameObject.FindObjectOfType<SceneLoader_TimeMachine>().finishAllRoutin();
        // The sender here is the model loader, so its step is set to 1, meaning complete.
        ContextToolsForTimeMachinePlayer.getModule<ITimeMachineUI2DManager>().updateTotalProgress(message);
    }

    private void OnTimeMachineABComplete(TimeMachineABCompleteMessage message)
    {
        // Model loading starts only after the bundle exists, because the loader takes its path
        // from the downloader.
        ContextToolsForTimeMachinePlayer.getModule<ITimeMachineModelLoader>().loadIndvidualModelFromAB();
        ContextToolsForTimeMachinePlayer.getModule<ITimeMachineUI2DManager>().updateTotalProgress(message);
    }
}
