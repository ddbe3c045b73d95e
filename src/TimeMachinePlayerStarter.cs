/*
 * Boots the time machine player. Awake creates a Context, stores it under the shared key and fills
 * its container with services created as components under the TimeMachinePlayerStarter object. One
 * frame after Start it asks the global user-info manager for user data. The first callback always
 * initializes the services and starts the download; the second does so only when the refresh flag
 * is true. From there the flow controller carries the download through to model loading by
 * message.
 */
using System;
using UnityEngine;

using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Loxodon.Log;
using UnityEngine.EventSystems;

 
 
 
using Loxodon.Framework.Messaging;
using LitJson;
using UnityEngine.UI;
 

/// <summary>
/// Trigger
/// </summary>
/// 
public class TimeMachinePlayerStarter : MonoBehaviour
{
    /// <summary>
    /// Registered under the shared key so every helper can resolve services through
    /// ContextToolsForTimeMachinePlayer.
    /// </summary>
    Context context;

    private GameObject laucherobj;
    IDisposable msghandler;
    IUserInfoDataManager userInfoDataMgr;
    void Awake()
    {

        this.context = new Context();
        // Stored before any service is created, so later getModule calls can find it.
        ContextToolsForTimeMachinePlayer.AddContext(this.context);
        IServiceContainer container = this.context.GetContainer();

        // Parent for every created service component; the scene must contain an object with this
        // exact name.
        this.laucherobj = GameObject.Find("TimeMachinePlayerStarter");
        Messenger mg = MessageManager.getInstance();
        // The handler is empty; the subscription is disposed in OnDestroy.
        msghandler = mg.Subscribe<StartRefreshSceneContentMessage>(OnStartRefreshSceneContentMessage);
        container.Register<ITimeMachineControl>(MonoServiceCreator.create<TimeMachineControl>(null, laucherobj.transform));
        container.Register<ITimeMachinePlayerFlowController>(MonoServiceCreator.create<TimeMachinePlayerFlowController>(null, laucherobj.transform));
        
        container.Register<ITimeMachineABDownloader>(MonoServiceCreator.create<TimeMachineABDownloader>(null, laucherobj.transform));
        container.Register<ITimeMachineModelLoader>(MonoServiceCreator.create<TimeMachineModelLoader>(null, laucherobj.transform));
        
        container.Register<ITimeMachineDataWebGet>(MonoServiceCreator.create<TimeMachineDataWebGet>(null, laucherobj.transform));
        container.Register<ITimeMachine3DUIManager>(MonoServiceCreator.create<TimeMachine3DUIManager>(null, laucherobj.transform));
        container.Register<ITimeMachineUI2DManager>(MonoServiceCreator.create<TimeMachineUI2DManager>(null, laucherobj.transform));
        
        // These plain objects are registered and initialized right away in Awake, unlike the
        // components above, whose init waits for the user data.
        container.Register<ICameraMessageManager>(new CameraMessageManager());
        container.Resolve<ICameraMessageManager>().init();

        
         
        container.Register<IModelOperation>(ModelOperation.create(null));
        container.Resolve<IModelOperation>().init();
    }

    void Start()
    {
        // Passes true, so the rebuild also runs through the second callback.
        InvokeHelper.InvokeNextFrame(startCheckUserDataVersion,true);
    }
    public void startCheckUserDataVersion(object param)
    {
        // Unboxes the argument; anything other than a boxed bool throws InvalidCastException.
        bool isNeedReFresh = (bool)param;
        if (userInfoDataMgr == null)
        {
            // Resolved from the global context on first use and kept for later calls.
            userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        }
        userInfoDataMgr.startWebGetUserInfo(() =>
        {
            checkNeedRebuidScene();
        },
        () =>
        {
            if (isNeedReFresh)
            {
                checkNeedRebuidScene();
            }
        });
    }
    private void checkNeedRebuidScene()
    {
        {//第一轮重建场景
            // The order matters. The UI2D init subscribes to ShowProgressPanelMessage, which must
            // happen before runMainRoutine checks LoadSceneFinish (true until a load starts) and
            // publishes the message.
            ContextToolsForTimeMachinePlayer.getModule<ITimeMachinePlayerFlowController>().init();
            ContextToolsForTimeMachinePlayer.getModule<ITimeMachineControl>().init();
            ContextToolsForTimeMachinePlayer.getModule<ITimeMachine3DUIManager>().init();
            ContextToolsForTimeMachinePlayer.getModule<ITimeMachineUI2DManager>().init();

            if (userInfoDataMgr != null)
            {
                runMainRoutine();
            }
            else
            {
                MyLog.log.ErrorFormat("全局数据场景不存在！");
            }
        }
        stopCheckUserDataVersion();
    }
    private void runMainRoutine()//默认从第一步开始
    {
        
        // Published on the TimeMachine bus, where the UI2D manager subscribed during init; opening
        // the panel also resets the step calculator.
        MessageManager.getInstance(MessagerType.TimeMachine).Publish(new ShowProgressPanelMessage(this, true));
        
        // While a load is running the flag is false, so a repeated call shows the panel but starts
        // no second download.
        if (ContextToolsForTimeMachinePlayer.getModule<ITimeMachinePlayerFlowController>().LoadSceneFinish)
        {
            ContextToolsForTimeMachinePlayer.getModule<ITimeMachinePlayerFlowController>().LoadSceneFinish = false;
            ContextToolsForTimeMachinePlayer.getModule<ITimeMachineABDownloader>().startLoadCommonAB();
        }

    }

    public void stopCheckUserDataVersion()
    {
         
    }

    private void OnStartRefreshSceneContentMessage(StartRefreshSceneContentMessage obj)
    {
    }

    void OnDestroy()
    {
        // Disposing the single subscription stops messages from reaching this destroyed object.
        if (msghandler != null)
        {
            msghandler.Dispose();
            msghandler = null;
        }
    }


}
