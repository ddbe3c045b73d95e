/*
 * Forwards scene events to the host app through ToPrimaryAPI. A bundle-load-complete message or a
 * web-request error each report the scene as finished with the flag "1" and call finishAllRoutin
 * on the scene loader. The error path first closes the progress bar. A failed model hit hides the
 * ZhongYi info panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Loxodon.Framework.Messaging;

public class MobileDevlopAPIZhongYi : MonoBehaviour, IMobileDevoptAPI, IDisposable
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
    public static MobileDevlopAPIZhongYi create(GameObject node = null)
    {
        if (node == null)
        {
            // This name is the same as the one MobileDevoptAPI uses, so the two classes cannot be
            // told apart by object name.
            node = new GameObject("MobileDevoptAPI");
        }

        if (node.GetComponent<MobileDevlopAPIZhongYi>() == null)
        {
            return node.AddComponent<MobileDevlopAPIZhongYi>();
        }
        else
        {
            return node.GetComponent<MobileDevlopAPIZhongYi>();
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
        // Each of the three subscriptions is stored so Dispose can release it.
        messageHandlers.Add(subscriptionOfLoadComplete);
        
        /*
        *
        * 系统：订阅网络数据读取失败消息
        *
        */
        IDisposable subscriptionOfWebRequestDataError = messenger.Subscribe<WebRequestDataErrorMessage>(OnWebRequestDataError);
        messageHandlers.Add(subscriptionOfWebRequestDataError);

        /*
        *
        * 系统：订阅模型碰撞检测失败消息
        *
        */
        IDisposable subscriptionOfModelHitFailed = messenger.Subscribe<ModelHitFailedMessage>(OnModelHitFailed);
        messageHandlers.Add(subscriptionOfModelHitFailed);

    }

    /*
    *
    * 接受消息：模型碰撞检测失败
    *
    */
    private void OnModelHitFailed(ModelHitFailedMessage message)
    {
        MyLog.log.DebugFormat("(MobileDevlopAPIZhongYi)OnModelHitFailed called! parameter={0}", message);
        
        ToPrimaryAPI.HideZhongYiPediaInfo();
    }

    /*
    *
    * 接受消息：AB包加载完成
    *
    */
    private void OnABLoadComplete(ABLoadCompleteMessage message)
    {
        MyLog.log.DebugFormat("(MobileDevlopAPIZhongYi)OnABLoadComplete called! parameter={0}", message);

        // This reports to the host first and then ends the loader's routines.
        ToPrimaryAPI.InformSceneLoadFinish("1");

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
        MyLog.log.DebugFormat("(MobileDevlopAPIZhongYi)OnWebRequestDataError called! parameter={0}", message);


        // The progress bar is closed here because startLoad, which normally closes it, does not
        // run after a data error.
        PediaLoadProgress.closeProgress();
        ToPrimaryAPI.InformSceneLoadFinish("1");

        SceneLoader_Pedia sceneLoader = GameObject.FindObjectOfType<SceneLoader_Pedia>();
        sceneLoader.finishAllRoutin();
    }
}
