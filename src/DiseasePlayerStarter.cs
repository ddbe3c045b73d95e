/*
 * The entry point. Awake creates and registers the "DiseasePlayer" Context and creates the
 * services under the "DiseasePlayerStarter" object. Start, and any
 * StartRefreshSceneContentMessage, defer startCheckUserDataVersion by one frame. That method
 * fetches user info and then calls checkNeedRebuidScene. checkNeedRebuidScene initializes the four
 * modules and runs the main routine. The main routine opens the progress panel, starts the bundle
 * download only when LoadSceneFinish allows it, and always requests the blood status.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Log;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class DiseasePlayerStarter : MonoBehaviour
{
    private Context context;
    private GameObject laucherobj;
    private IDisposable msghandler;
    private IUserInfoDataManager userInfoDataMgr;
    private int localVer;

    void Awake()
    {
        context = new Context();
        // The Context is registered before any service is resolved through
        // ContextToolsForDiseasePlayer.getModule.
        ContextToolsForDiseasePlayer.AddContext(context);

        var container = context.GetContainer();

        // A GameObject named "DiseasePlayerStarter" must exist, because every MonoBehaviour
        // service is created under its transform.
        laucherobj = GameObject.Find("DiseasePlayerStarter");
        Messenger mgr = MessageManager.getInstance();
        // This subscription is on the default messenger and is disposed in OnDestroy.
        msghandler = mgr.Subscribe<StartRefreshSceneContentMessage>(OnStartRefreshSceneContentMessage);

        container.Register<IBloodPressureControl>(MonoServiceCreator.create<BloodPressureControl>(null, laucherobj.transform));
        container.Register<IDiseasePlayerFlowController>(MonoServiceCreator.create<DiseasePlayerFlowController>(null, laucherobj.transform));
        container.Register<IHighbloodABDownloader>(MonoServiceCreator.create<HighbloodABDownloader>(null, laucherobj.transform));
        container.Register<IHighbloodModelLoader>(MonoServiceCreator.create<HighbloodModelLoader>(null, laucherobj.transform));
        container.Register<IBloodDataWebGet>(MonoServiceCreator.create<BloodDataWebGet>(null, laucherobj.transform));
        container.Register<IBlood3DUIManager>(MonoServiceCreator.create<Blood3DUIManager>(null, laucherobj.transform));
        container.Register<IBloodUI2DManager>(MonoServiceCreator.create<BloodUI2DManager>(null, laucherobj.transform));

        container.Register<ICameraMessageManager>(new CameraMessageManager());
        // These two services are initialized right away. The MonoBehaviour services above wait for
        // checkNeedRebuidScene.
        container.Resolve<ICameraMessageManager>().init();
        container.Register<IModelOperation>(ModelOperation.create());
        container.Resolve<IModelOperation>().init();
    }

    void Start()
    {
        // Passing true means either user-info callback rebuilds the scene on the first load.
        InvokeHelper.InvokeNextFrame(startCheckUserDataVersion, true);
    }

    void runMainRoutine()
    {
        // The GaoXueYa messenger delivers this message to BloodUI2DManager.OnShowProgressPanel,
        // which subscribes in its init. That init has already run in checkNeedRebuidScene, and
        // true opens the panel.
        MessageManager.getInstance(MessagerType.GaoXueYa).Publish(new ShowProgressPanelMessage(this, true));
        // LoadSceneFinish is false from here until OnModelLoadComplete sets it back. A rerun
        // during loading therefore skips a second download.
        if (ContextToolsForDiseasePlayer.getModule<IDiseasePlayerFlowController>().LoadSceneFinish)
        {
            ContextToolsForDiseasePlayer.getModule<IDiseasePlayerFlowController>().LoadSceneFinish = false;
            ContextToolsForDiseasePlayer.getModule<IHighbloodABDownloader>().startLoadCommonAB();
        }
        ContextToolsForDiseasePlayer.getModule<IBloodDataWebGet>().webGetBloodStatus();
    }

    /// <summary>
    /// 结束检测，加载我们的模块！
    /// </summary>
    public void stopCheckUserDataVersion()
    {
    }

    /// <summary>
    /// 开始检查用户数据版本，然后加载模块！
    /// </summary>
    public void startCheckUserDataVersion(object param)
    {
        // The param must be a boxed bool. Start passes true and the refresh handler passes false.
        bool isNeedReFresh = (bool)param;
        if (userInfoDataMgr == null)
        {
            userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        }

        // The first callback always rebuilds. The second rebuilds only when isNeedReFresh is true,
        // so a refresh message rebuilds through the first callback only.
        userInfoDataMgr.startWebGetUserInfo(() =>
        {
            checkNeedRebuidScene();
        }, () =>
        {
            if (isNeedReFresh)
            {
                checkNeedRebuidScene();
            }
        });
    }

    private void checkNeedRebuidScene()
    {
        // The flow controller is initialized first so its completion handlers are subscribed
        // before any download publishes. BloodUI2DManager is initialized before runMainRoutine so
        // the progress message is received.
        ContextToolsForDiseasePlayer.getModule<IDiseasePlayerFlowController>().init();
        ContextToolsForDiseasePlayer.getModule<IBloodPressureControl>().init();
        ContextToolsForDiseasePlayer.getModule<IBlood3DUIManager>().init();
        ContextToolsForDiseasePlayer.getModule<IBloodUI2DManager>().init();

        // When this is null, the modules stay initialized but nothing is loaded.
        if (userInfoDataMgr != null)
        {
            runMainRoutine();
        }
        else
        {
            MyLog.log.ErrorFormat("全局数据场景不存在！");
        }
        stopCheckUserDataVersion();
    }

    /// <summary>
    /// 开始刷新场景内容的消息，原因可能是因为重新登录账号等
    /// </summary>
    /// <param name="message"></param>
    private void OnStartRefreshSceneContentMessage(StartRefreshSceneContentMessage message)
    {
        InvokeHelper.InvokeNextFrame(startCheckUserDataVersion, false);
    }

    void OnDestroy()
    {
        if (msghandler != null)
        {
            // Only this subscription is released. The registered services are left in place.
            msghandler.Dispose();
            msghandler = null;
        }
    }
}
