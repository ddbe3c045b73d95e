/*
 * Bootstraps the global scene. Awake notifies the Android side, caps the frame rate at 40, creates
 * the "Global" context and registers the authentication and user-info managers in its container.
 * Start then resolves both managers, calls init on each and opens the debug panel. Registration
 * happens in Awake so that other scripts' Start methods can already resolve these services through
 * ContextToolsGlobal.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using Logger = System.Diagnostics.Debug;

using UnityEngine;

public class GlobalSceneStarter : MonoBehaviour
{
    Context context;

    private void Awake()
    {
        InformAwake();

        Application.targetFrameRate = 40;
        //初始化用户信息上下文
        context = new Context();
        ContextToolsGlobal.AddContext(context);

        IServiceRegistry registry = context.GetContainer();
        registry.Register<IAuthenticateDataManager>(new AuthenticateDataManager());
        registry.Register<IUserInfoDataManager>(MonoServiceCreator.create<UserInfoDataManager>(null, null));
    }

    // Start is called before the first frame update
    void Start()
    {
        IServiceLocator container = context.GetContainer();
        container.Resolve<IAuthenticateDataManager>().init();
        container.Resolve<IUserInfoDataManager>().init();

        // Needs an active object named DebugManager that carries GlobalDataDebugManager.
        runMainRoutine();//调试用！
    }

    void closeGlobalCamera()
    {
        GameObject.Find("GlobalCamera").SetActive(false);
    }

    void runMainRoutine() 
    {
        //用户名信息 UT是私密参数，在debug面板中输入，安卓环境下从native获取
        GameObject.Find("DebugManager").GetComponent<GlobalDataDebugManager>().startDebugUI();
    }

    void InformAwake()
    {
        MyLog.log.Debug("调用通知原生InformAwake!!");
        PlatformManager.Call_Android("Awake", "");
    }


}
