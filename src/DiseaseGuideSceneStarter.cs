/*
 * Awake creates the scene's context and registers its services. Start builds the mind-map tree and
 * initialises the flow, UI and camera services, then asks the global user-info manager for user
 * data a frame later. checkNeedRebuidScene then resets the scene and restarts the download for the
 * user's gender, but only when no load is running. A StartRefreshSceneContentMessage repeats the
 * check.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DiseaseGuideSceneStarter : MonoBehaviour
{

    Context context;
    GameObject laucherobj;
    int localVer;
    IDisposable msghandler;

    private IUserInfoDataManager userInfoDataMgr;

    private void Awake()
    {
        context = new Context();
        // Registered first, so the static ContextToolsForDiseaseGuide helpers resolve from this
        // container.
        ContextToolsForDiseaseGuide.AddContext(context);
        IServiceContainer container = context.GetContainer();
        Messenger messenger = MessageManager.getInstance();

        msghandler = messenger.Subscribe<StartRefreshSceneContentMessage>(OnStartRefreshSceneContentMessage);


        // Requires an object named DiseaseGuideStarter in the scene; the services made by
        // MonoServiceCreator are parented to it.
        laucherobj = GameObject.Find("DiseaseGuideStarter");
        container.Register<IDGuideFlowControl>(MonoServiceCreator.create<DGuideFlowControl>(null, laucherobj.transform));
        container.Register<IDGuideDataManager>(MonoServiceCreator.create<DGuideDataManager>(null, laucherobj.transform));
        container.Register<IDGuideABDownloader>(MonoServiceCreator.create<DGuideABDownloader>(null, laucherobj.transform));
        container.Register<IDGuideModelLoader>(MonoServiceCreator.create<DGuideModelLoader>(null, laucherobj.transform));
        container.Register<IDGuideUIManager>(MonoServiceCreator.create<DGuideUIManager>(null,laucherobj.transform));
        container.Register<IHotAreaModelManager>(MonoServiceCreator.create<HotAreaModelManager>(null, laucherobj.transform));

        container.Register<IModelOperation>(ModelOperation.create(null));
        container.Resolve<IModelOperation>().init();

        container.Register<ICameraMessageManager>(new CameraMessageManager());
        
    }

    private void Start()
    {
        runMainRoutine();
    }

    public void stopCheckUserDataVersion()
    {

    }



    public void startCheckUserDataVersion(object param)
    {
        // The first callback always leads to checkNeedRebuidScene. The second does so only when
        // param is true, which holds for the call from runMainRoutine but not for the one from a
        // refresh message.
        bool isNeedUpdateWhenNoUserUpdate = (bool)param;
        userInfoDataMgr.startWebGetUserInfo(
        () =>
        {
            checkNeedRebuidScene();
        }
        , () =>
        {
            if (isNeedUpdateWhenNoUserUpdate)
            {
                checkNeedRebuidScene();
            }
        }
        );

    }

    void runMainRoutine()
    {
        ContextToolsForDiseaseGuide.getModule<IDGuideDataManager>().createMindDataTree();
        ContextToolsForDiseaseGuide.getModule<IDGuideFlowControl>().init();
        ContextToolsForDiseaseGuide.getModule<IDGuideUIManager>().init();
        ContextToolsForDiseaseGuide.getModule<ICameraMessageManager>().init();

        userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        if (userInfoDataMgr != null)
        {
            InvokeHelper.InvokeNextFrame(startCheckUserDataVersion, true);
        }
        else
        {
            MyLog.log.ErrorFormat("全局数据场景不存在！");
        }
    }

    void checkNeedRebuidScene()
    {
        // Works as a guard: the flag is cleared here and set again by the flow control once both
        // load steps finish, so a check during a running load does nothing.
        if (ContextToolsForDiseaseGuide.getModule<IDGuideFlowControl>().DGuideSceneFinish)
        {
            ContextToolsForDiseaseGuide.getModule<IDGuideFlowControl>().DGuideSceneFinish = false;
            ContextToolsForDiseaseGuide.getModule<IDGuideFlowControl>().ResetSceneState();
            MessageManager.getInstance(MessagerType.DGuide).Publish(new ShowProgressPanelMessage(this, true));

            var userInfo = userInfoDataMgr.getUserInfoData();

            ContextToolsForDiseaseGuide.getModule<IDGuideABDownloader>().setGender(userInfo.Gender);


            ContextToolsForDiseaseGuide.getModule<IDGuideABDownloader>().startLoadCommonAB();
            //刷新碰撞回调
            (ContextToolsForDiseaseGuide.getModule<IHotAreaModelManager>() as IDisposable).Dispose();
            ContextToolsForDiseaseGuide.getModule<IHotAreaModelManager>().init();

        }
    }

    private void OnStartRefreshSceneContentMessage(StartRefreshSceneContentMessage message)
    {
        InvokeHelper.InvokeNextFrame(startCheckUserDataVersion, false);
    }

    private void OnDestroy()
    {
        if (msghandler != null)
        {
            msghandler.Dispose();
            msghandler = null;
        }
    }
}
