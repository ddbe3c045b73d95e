/*
 * Forwards scene events to the host app through ToPrimaryAPI. A bundle-load-complete message
 * reports the scene as finished with the flag "0" and calls finishAllRoutin. A web-request error
 * closes the progress bar and reports with the same flag. A failed model hit and a model state
 * reset both hide the info panel. Four messages are subscribed to in init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Loxodon.Framework.Messaging;

public class MobileDevoptAPI : MonoBehaviour, IMobileDevoptAPI, IDisposable
{
    
    /// <summary>
    /// Subscription handles, released in Dispose.
    /// </summary>
    private List<IDisposable> messageHandlers = new List<IDisposable>(); // 消息订阅处理器集合

    /*
        *
        * 创建唯一的实例(单例模式)
        *
        */
    public static MobileDevoptAPI create(GameObject node = null)
    {
        if (node == null)
        {
            // Without a node, each call makes a new GameObject, so getting the same instance back
            // depends on callers passing the same node.
            node = new GameObject("MobileDevoptAPI");
        }

        if (node.GetComponent<MobileDevoptAPI>() == null)
        {
            return node.AddComponent<MobileDevoptAPI>();
        }
        else
        {
            return node.GetComponent<MobileDevoptAPI>();
        }
    }


    //! 初始化
    public void init()
    {
        // Without init there are no subscriptions, and none of the handlers run.
        this.registMessagers();
    }


    /*
     *
     * Dispose唯一实例(单例模式)
     *
     */
    void IDisposable.Dispose()
    {
        foreach (IDisposable handler in this.messageHandlers)
            handler.Dispose();

        GameObject.Destroy(gameObject);
    }

    //! 订阅消息
    private void registMessagers() {
        Messenger messenger = MessageManager.getInstance();

        /*
        *
        * 系统：订阅所有AB包加载完成消息
        *
        */
        IDisposable subscriptionOfLoadComplete = messenger.Subscribe<ABLoadCompleteMessage>(OnABLoadComplete);
        // Each of the four subscriptions is stored so Dispose can release it.
        messageHandlers.Add(subscriptionOfLoadComplete);


        /*
        *
        * 系统：订阅模型碰撞检测失败消息
        *
        */
        IDisposable subscriptionOfModelHitFailed = messenger.Subscribe<ModelHitFailedMessage>(OnModelHitFailed);
        messageHandlers.Add(subscriptionOfModelHitFailed);


        /*
        *
        * 系统：订阅网络数据读取失败消息
        *
        */
        IDisposable subscriptionOfWebRequestDataError = messenger.Subscribe<WebRequestDataErrorMessage>(OnWebRequestDataError);
        messageHandlers.Add(subscriptionOfWebRequestDataError);
        
        /*
        *
        * 系统：订阅模型初始化消息
        *
        */
        IDisposable subscriptionOfModelStatReset = messenger.Subscribe<ModelStatResetMessage>(OnModelStatReset);
        messageHandlers.Add(subscriptionOfModelStatReset);
    }

    /*
    *
    * 接受消息：AB包加载完成
    *
    */
    private void OnABLoadComplete(ABLoadCompleteMessage message)
    {
        MyLog.log.DebugFormat("(MobileDevoptAPI)OnABLoadComplete called! parameter={0}", message);
        
        // This reports to the host first and then ends the loader's routines.
        ToPrimaryAPI.InformSceneLoadFinish("0");

        SceneLoader_Pedia sceneLoader = GameObject.FindObjectOfType<SceneLoader_Pedia>();
        sceneLoader.finishAllRoutin();
    }

    /*
    *
    * 接受消息：网络读取AB包和模型失败
    *
    */
    private void OnWebRequestDataError(WebRequestDataErrorMessage message)
    {
        MyLog.log.DebugFormat("(MobileDevoptAPI)OnWebRequestDataError called! parameter={0}", message);

        SceneLoader_Pedia sceneLoader = GameObject.FindObjectOfType<SceneLoader_Pedia>();
        sceneLoader.finishAllRoutin();

        // The progress bar is closed here because startLoad, which normally closes it, does not
        // run after a data error.
        PediaLoadProgress.closeProgress();
        ToPrimaryAPI.InformSceneLoadFinish("0");

        SceneLoader_Pedia sceneLoader2 = GameObject.FindObjectOfType<SceneLoader_Pedia>();
        sceneLoader2.finishAllRoutin();
    }

    /*
    *
    * 接受消息：模型碰撞检测失败
    *
    */
    private void OnModelHitFailed(ModelHitFailedMessage message)
    {
        MyLog.log.DebugFormat("(MobileDevoptAPI)OnModelHitFailed called! parameter={0}", message);
        // A failed model hit hides the general info panel, not the ZhongYi one.
        ToPrimaryAPI.HidePediaInfo();
    }

    /*
     *
     * 接受消息：模型状态重置到初始状态
     *
     */
    private void OnModelStatReset(ModelStatResetMessage message)
    {
        MyLog.log.DebugFormat("(MobileDevoptAPI)OnModelStatReset called! parameter={0}", message);
        // Resetting models to their first state also hides the info panel.
        ToPrimaryAPI.HidePediaInfo();
    }
}
