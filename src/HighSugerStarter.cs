/*
 * Scene entry point. In Awake it builds a Context, registers it with ContextToolsForHighSuger, and
 * fills its container with the downloader, data fetch, model loader, UI manager, flow controller
 * and camera message services. In Start it asks the global user data manager to fetch user info.
 * On success or failure alike it then runs runMainRoutine, which inits the UI manager and flow
 * controller, shows the sugar bar and publishes a progress panel message. It then calls
 * startLoadCommonAB only while the flow controller's LoadSceneFinish flag is set.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using UnityEngine;

public class HighSugerStarter :MonoBehaviour
{
    private Context context;
    private GameObject laucherobj;
    private IUserInfoDataManager userInfoDataMgr;
    private void Awake()
    {
        context = new Context();
        ContextToolsForHighSuger.AddContext(context);
        IServiceContainer container = context.GetContainer();
        // laucherobj.transform is used for every Mono service below, so an object named
        // HighSugerStarter must exist in the scene.
        laucherobj = GameObject.Find("HighSugerStarter");
        container.Register<IHighSugerABDownloader>(MonoServiceCreator.create<HighSugerABDownloader>(null, laucherobj.transform));
        container.Register<IHighSugerDataWebGet>(MonoServiceCreator.create<HighSugerDataWebGet>(null, laucherobj.transform));
        container.Register<IHighSugerModelLoader>(MonoServiceCreator.create<HighSugerModelLoader>(null, laucherobj.transform));
        container.Register<IHighSugerUI2DManager>(MonoServiceCreator.create<HighSugerUI2DManager>(null, laucherobj.transform));
        container.Register<IHighSugerFlowController>(MonoServiceCreator.create<HighSugerFlowController>(null, laucherobj.transform));
        container.Register<ICameraMessageManager>(new CameraMessageManager());
        // The camera message manager is initialised right after registration, still inside Awake.
        container.Resolve<ICameraMessageManager>().init();
    }

    private void Start()
    {
        userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        // A null manager means the global context has no user info module; the main routine then
        // never starts.
        if (userInfoDataMgr != null)
        {
            startCheckUserDataVersion();
        }
        else
        {
            MyLog.log.ErrorFormat("全局数据场景不存在！");
        }
    }



    public void startCheckUserDataVersion()
    {
        if (userInfoDataMgr == null)
        {
            userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        }
        // Both callbacks run the same routine, so a failed user info fetch still starts the scene.
        userInfoDataMgr.startWebGetUserInfo(() => { runMainRoutine(); },()=> { runMainRoutine(); });
    }

    private void runMainRoutine()
    {
        //初始化系统、加载背景UI，并显示
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().init();
        ContextToolsForHighSuger.getModule<IHighSugerFlowController>().init();
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().showSugerBarUI();
        MessageManager.getInstance(MessagerType.GaoXueTang).Publish<ShowProgressPanelMessage>(new ShowProgressPanelMessage(this, true));
        // The flag is cleared before the load starts, so a repeated runMainRoutine skips the load
        // until something sets the flag again.
        if (ContextToolsForHighSuger.getModule<IHighSugerFlowController>().LoadSceneFinish)
        {
            ContextToolsForHighSuger.getModule<IHighSugerFlowController>().LoadSceneFinish = false;
            ContextToolsForHighSuger.getModule<IHighSugerABDownloader>().startLoadCommonAB();
        }
        
    }
}
