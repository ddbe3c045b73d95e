/*
 * Builds the main scene's service context and drives the rebuild of the individual scene from user
 * data. Awake creates a Context, subscribes to refresh messages and registers the flow controller,
 * the MonoBehaviour services created under IndividualMainStart, and the camera manager. It then
 * initializes the camera, flow and UI services, which relies on everything being registered first.
 * Start shows progress, creates icons and empty prefabs, and a frame later requests user info. The
 * request callbacks call checkNeedRebuidScene, which resets the scene, reloads asset bundles when
 * the gender changed, and starts deform-data preparation.
 */
using UnityEngine;
using System;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;


/// <summary>
/// 主场景初始化的入口脚本
/// </summary>
public class MainSceneStarter : MonoBehaviour {




    #region 主场景主Context相关
    private Context context;

    /// <summary>
    /// 主场景启动物体
    /// </summary>
    private GameObject mainstartobj;
    private void Awake()
    {
        // 主场景中的主要业务Context
        context = new Context();
        // The context is added before any service is registered, so the same container is the one
        // later reached through ContextToolsMain.getModule.
        ContextToolsMain.AddContext(context);
        IServiceContainer provider = context.GetContainer();
        Messenger msgmgr = MessageManager.getInstance();


        // 订阅刷新消息
        msghandler = msgmgr.Subscribe<StartRefreshSceneContentMessage>(OnStartRefreshSceneContentMessage);

        //流程控制器
        {
            provider.Register<IMainFlowController>(new MainFlowController());
        }

        // 场景相关初始化，放到这里确保流程逻辑执行时服务已经注册好
        mainstartobj = GameObject.Find("IndividualMainStart");

        // 形变值获取服务
        var deformdataobj = MonoServiceCreator.create<DeformDataManager>(null, mainstartobj.transform);
        provider.Register<IDeformDataManager>(deformdataobj);

        // 个性化模块AB管理器（新）
        provider.Register<IIndividualABManagerNew>(MonoServiceCreator.create<IndividualABManagerNew>(null, mainstartobj.transform));

        // 个性化模块模型加载器（新）
        provider.Register<IIndividualModelManagerNew>(MonoServiceCreator.create<IndividualModelManagerNew>(null, mainstartobj.transform));

        // 个性化模块形变数据应用器
        provider.Register<IApplyDeformDataToModel>(MonoServiceCreator.create<ApplyDeformDataToModel>(null, mainstartobj.transform));

        // 个性化模块真人模型数据应用器
        provider.Register<IApplyRealHumanDeformData>(MonoServiceCreator.create<ApplyRealHumanDeformData>(null, mainstartobj.transform));

        // 问题点数据管理器
        provider.Register<IIssuePointDataManager>(MonoServiceCreator.create<IssuePointDataManager>(null, mainstartobj.transform));
        

        // 体检报告数据管理器
        provider.Register<ISurveyResultDataManager>(MonoServiceCreator.create<SurveyResultDataManager>(null, mainstartobj.transform));
        

        // 模型特效管理器
        provider.Register<IOtherModelEffectManager>(MonoServiceCreator.create<OtherModelEffectManager>(null, mainstartobj.transform));
        

        // 系统图标管理器
        provider.Register<ISystemIconManager>(MonoServiceCreator.create<SystemIconManager>(null, mainstartobj.transform));


        //可点击3d按钮管理器
        provider.Register<IUI2DManager>(MonoServiceCreator.create<UI2DManager>(null, mainstartobj.transform));

        
        // 真人模块AB管理器（新）
        provider.Register<IRealHumanABManager>(MonoServiceCreator.create<RealHumanABManager>(null, mainstartobj.transform));

        // 真人模块模型加载器（新）
        provider.Register<IRealHumanModelLoadManager>(MonoServiceCreator.create<RealHumanModelLoadManager>(null, mainstartobj.transform));

        //个性化镜头
        provider.Register<ICameraMessageManager>(new CameraMessageManager());
        
        // Resolved straight from the container because init must run right after registration,
        // before the flow controller starts.
        provider.Resolve<ICameraMessageManager>().init();

        //创建流程控制器
        ContextToolsMain.getModule<IMainFlowController>().init();

        //创建button按钮组件
        ContextToolsMain.getModule<IUI2DManager>().init();

    }
    #endregion






    /// <summary>
    /// 用于存储本地数据版本
    /// </summary>
    int localVer;

    /// <summary>
    /// 游戏内的用户数据管理器
    /// </summary>
    IUserInfoDataManager userInfoDataMgr;






    void Start ()
    {
        MessageManager.getInstance().Publish(new ShowProgressPanelMessage(this, true));
        runMainRoutine();
    }

    /// <summary>
    /// 停止检查数据版本的线程
    /// </summary>
    public void stopCheckUserDataVersion() { }


    public void startCheckUserDataVersion(object param)
    {
        // The cast requires a boxed bool; both callers here pass one.
        bool isNeedExcuteWhenUserNotUpdate = (bool)param;
        
        // The first callback always rebuilds. The second rebuilds only when param is true, which
        // runMainRoutine passes and the refresh handler does not.
        userInfoDataMgr.startWebGetUserInfo(
            () =>
            {


                checkNeedRebuidScene();

            },
            () =>
            {
                if (isNeedExcuteWhenUserNotUpdate) {
                    checkNeedRebuidScene();
                }
            }
        );
        

    }


    private void runMainRoutine()
    {
        // 创建图标
        ContextToolsMain.getModule<ISystemIconManager>().createSystemIcon();

        // 创建空模型
        NullObjectController.loadEmptyPrefabs();

        // 加载模型坐标表
        var sysModelDef = StaticDataFileManager.SysModelDefData;


        // 获取全局数据管理器
        userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();

        // Without the global manager, no user request is made, so the scene is never rebuilt.
        if (userInfoDataMgr != null)
        {


            //启动检查数据版本的线程
            InvokeHelper.InvokeNextFrame(startCheckUserDataVersion, true);
        }
        else
        {
            MyLog.log.ErrorFormat("全局数据场景不存在！");
        }


    }


    /// <summary>
    /// 检查是否需要重建场景的函数
    /// 发生的场景：第一次从全局场景进入，或用户信息发生了修改
    /// </summary>
    private void checkNeedRebuidScene()
    {
        // The flag acts as a gate: it is cleared at once, so later calls do nothing until the flow
        // controller sets it again.
        if(ContextToolsMain.getModule<IMainFlowController>().IndividualSceneFinish)
        {
            GameObject.Find("ModelRenderEffectSetting").GetComponent<ModelRenderEffect>().clearAllBuffer();
            ContextToolsMain.getModule<IMainFlowController>().IndividualSceneFinish = false;
            ContextToolsMain.getModule<ISystemIconManager>().showAllSysIcon(false);
            FindObjectOfType<StencilMaskBallController>().hide();

            //重置显示框
            if (GameObject.Find("HelixLine") == null)
            {
                // GameObject.Find only returns active objects, so this runs when HelixLine is
                // inactive or absent, before its renderer is disabled.
                FindObjectOfType<StencilMaskBallController>().restoreFromFreeze();
            }
            GameObject.Find("HelixLine").GetComponent<LineRenderer>().enabled = false;


            //重置结束

            MessageManager.getInstance().Publish(new ShowProgressPanelMessage(this, true));

            // 开始更新数据了，更新时会清空所有数据，目前来说不会被重构却数据缺失
            UserInfoData userdata = userInfoDataMgr.getUserInfoData();
            MyLog.log.Debug("开始更新用户数据");

            ContextToolsMain.getModule<IMainFlowController>().initWhenRestart();


        


            // 检查当前性别是否与已加载的数据相符，只有全局场景发起加载指令的那次时，性别会不相符
            // 原因是AB加载器的性别，只有全局场景发起时，才会重设为数据中的性别
            bool isFirstStart = FindObjectOfType<GlobalStatManager>().isFirstStart;
            Gender prevGender = FindObjectOfType<GlobalStatManager>().prevGender;

            // Bundles reload on the first start or a gender change; otherwise the two completion
            // messages are published directly, so listeners proceed as if loading had finished.
            if (isFirstStart || prevGender != userdata.Gender)
            {
                // 记录性别
                FindObjectOfType<GlobalStatManager>().prevGender = userdata.Gender;
                // 重繁：设置性别、加载AB包
                ContextToolsMain.getModule<IRealHumanABManager>().setGender(userdata.Gender);
                ContextToolsMain.getModule<IRealHumanABManager>().startLoadCommonAB();

                ContextToolsMain.getModule<IIndividualABManagerNew>().setGender(userdata.Gender);
                ContextToolsMain.getModule<IIndividualABManagerNew>().startLoadCommonAB();

                // The gender is stored before loading starts, so a repeat call with the same
                // gender takes the else branch.
                ContextToolsMain.getModule<IUI2DManager>().setCurrentShowText("数据下载中，请保持网络连接");

            }
            else
            {
                // 性别没有发生改变，不需要进行重设
                ContextToolsMain.getModule<IRealHumanABManager>().setGender(userdata.Gender);
                ContextToolsMain.getModule<IIndividualABManagerNew>().setGender(userdata.Gender);

                // 既然没有发生改变，那么就按照下载完成处理
                MessageManager.getInstance().Publish(new IndividualABCompleteMessage(this));
                MessageManager.getInstance().Publish(new RealHumanABCompleteMessage(this));
            }




            DeformDataParameter dp = new DeformDataParameter();
            dp.Height = userdata.Height;
            // Mathf.RoundToInt rounds halves to even, so 62.5 kg becomes 62 and 63.5 becomes 64.
            dp.Weight = Mathf.RoundToInt(userdata.Weight);
            dp.Age = userdata.Age;
            dp.Waist = userdata.waist;
            dp.Gender = userdata.GetIntGender();
            dp.Hip = userdata.hip;
            dp.Bust = userdata.bust;

            // 检查形变值是否已经加载，如果没有加载，会首先加载。加载完成后，会发送消息通知流程继续
            ContextToolsMain.getModule<IDeformDataManager>().checkAndPrepareData(dp);



            // Icon UI is shown right after preparation is requested, without waiting for its
            // completion message.
            ContextToolsMain.getModule<IUI2DManager>().showIconUI();
        }
    }




    /// <summary>
    /// 刷新场景
    /// </summary>
    /// <param name="message"></param>
    private void OnStartRefreshSceneContentMessage(StartRefreshSceneContentMessage message)
    {
        //删除所有挂载点 不需要删除，在checkNeedRebuildScene中会创建UI

        // 获取全局数据管理器
        userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();

        // Unlike runMainRoutine, a missing manager here is ignored without logging.
        if (userInfoDataMgr != null)
        {
            //启动检查数据版本的线程
            InvokeHelper.InvokeNextFrame(startCheckUserDataVersion, false);
        }
    }






    private IDisposable msghandler;
    private void OnDestroy()
    {
        if (msghandler != null)
        {
            msghandler.Dispose();
            // Clearing the handle makes a repeated OnDestroy harmless.
            msghandler = null;
        }
    }




}
