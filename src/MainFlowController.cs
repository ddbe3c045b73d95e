/*
 * Coordinates the loading of both body models by reacting to published messages. Several steps
 * each wait for two separate events: a counter starts at 2, each event decrements it, and the step
 * runs when it reaches 0, after which the counter is reset to 2. Deform data readiness and the
 * X-ray model load together start the X-ray deform. Deform data readiness and the second model
 * load together start its deform. Both deforms finishing shows the stencil ball and ends the
 * scene. init must be called first; it finds scene objects by name and registers the handlers.
 */
using UnityEngine;
using System;
using Loxodon.Framework.Messaging;
using System.Collections.Generic;

public class MainFlowController:IMainFlowController,IDisposable
{

    /// <summary>
    /// Subscription handles, kept so Dispose can unsubscribe them all.
    /// </summary>
    List<IDisposable> messageHandlers=new List<IDisposable>();
    /// <summary>
    /// Counts five milestones: deform data ready, X-ray bundle done, issue data done, X-ray model
    /// shown, and X-ray deform applied. It is reset to 5 when it reaches zero.
    /// </summary>
    private int IndividualTotalStep;
    /// <summary>
    /// Attachment of issue markers waits for the issue data and the X-ray model load.
    /// </summary>
    private int attachConditionReady = 2;
    /// <summary>
    /// Waits for deform data readiness and the X-ray model load.
    /// </summary>
    private int startApplyDeformCondition = 2;
    /// <summary>
    /// Waits for deform data readiness and the second model load.
    /// </summary>
    private int startApplyRealHumanCondition = 2;
    /// <summary>
    /// Waits for both deforms to be applied.
    /// </summary>
    private int startShowStencilMaskCondition = 2;
    /// <summary>
    /// This flag and the next one gate OnToggleShowIssuePoint; the third tracks the current camera
    /// state.
    /// </summary>
    private bool IssuePointDataCalcComplete;
    private bool ApplyDeformComplete;
    private bool IssuePointDataShowing;
    private Transform individualRoot;
    private Transform modelroot_real;
    private Transform HelixLineRoot;
    private GameObject stencilMaskBall;
    public bool IndividualSceneFinish
    {
        get;
        set;
    }

    public void init()
    {
        // GameObject.Find returns null when no active object has that name, so .transform throws
        // if any of these objects is missing or inactive.
        individualRoot = GameObject.Find("modelroot").transform;
        modelroot_real = GameObject.Find("modelroot_real").transform;
        HelixLineRoot = GameObject.Find("HelixLineRoot").transform;
        stencilMaskBall = GameObject.Find("StencilMaskBall");
        IndividualSceneFinish = true;
        // Handlers are registered before the counters are reset; messages are delivered when
        // published later, so the reset values are the ones in use.
        registMessages();
        startApplyDeformCondition = 2;
        startApplyRealHumanCondition = 2;
        attachConditionReady = 2;
        IndividualTotalStep = 5;
        startShowStencilMaskCondition = 2;
        IssuePointDataCalcComplete = false;
        ApplyDeformComplete = false;
        IssuePointDataShowing = false;
        ContextToolsMain.getModule<IUI2DManager>().showScreenButtons();
    }

    /// <summary>
    /// Only the three flags are reset here; the counters keep their current values.
    /// </summary>
    public void initWhenRestart()
    {
        IssuePointDataCalcComplete = false;
        ApplyDeformComplete = false;
        IssuePointDataShowing = false;
    }

    void registMessages()
    {
        // A second call first disposes the old handles, then clears them from the list.
        Dispose();
        messageHandlers.Clear();
        // Each handler's handle is stored so Dispose can remove it.
        Messenger messenge = MessageManager.getInstance();
        IDisposable subcriber;

        //可变数据数据准备完毕
        subcriber = messenge.Subscribe<DeformDataPrepareEndMessage>(OnDeformDataPrepareComplete);
        messageHandlers.Add(subcriber);

        //AB包下载完毕
        subcriber = messenge.Subscribe<IndividualABCompleteMessage>(OnIndividualABComplete);
        messageHandlers.Add(subcriber);

        //某SubModel数据下载完毕
        subcriber = messenge.Subscribe<IndividualModelLoadCompleteMessage>(OnIndividualModeLoadComplete);
        messageHandlers.Add(subcriber);

        //疾病数据处理完毕
        subcriber = messenge.Subscribe<IssuePointDataCalcEndMessage>(OnIssuePointDataCalcEnd);
        messageHandlers.Add(subcriber);

        //可变数据数据准备完毕，执行了变形动作
        subcriber = messenge.Subscribe<ApplyDeformDataCompleteMessage>(OnApplyDeformDataComplete);
        messageHandlers.Add(subcriber);

        //AB包下载完毕
        subcriber = messenge.Subscribe<RealHumanABCompleteMessage>(OnRealHumanABComplete);
        messageHandlers.Add(subcriber);

        //某SubModel数据下载完毕
        subcriber = messenge.Subscribe<RealHumanModelLoadCompleteMessage>(OnRealHumanModelLoadComplete);
        messageHandlers.Add(subcriber);

        //切换疾病显示
        subcriber = messenge.Subscribe<ToggleShowIssuePointMessage>(OnToggleShowIssuePoint);
        messageHandlers.Add(subcriber);

        //小倩采臣变型计算完毕
        subcriber = messenge.Subscribe<ApplyRealHumenDeformDataCompleteMessage>(OnApplyRealHumenDeformDataComplete);
        messageHandlers.Add(subcriber);

        //返回键被按下
        subcriber = messenge.Subscribe<CommonBackBtnClickedMessage>(OnCommonBackBtnClicked);
        messageHandlers.Add(subcriber);

        //问卷数据获取
        subcriber = messenge.Subscribe<SurveyResultGetEndMessage>(OnSurveyResultGetEnd);
        messageHandlers.Add(subcriber);
    }

    void updateTotalProgress(string name)
    {
        // For example, starting from 5, the fifth call reaches 0, sets IndividualSceneFinish and
        // resets the counter for the next round.
        IndividualTotalStep--;
        MyLog.log.DebugFormat("{0}的处理结束!", name);
        if (IndividualTotalStep == 0)
        {
            MyLog.log.DebugFormat("=====所有的初始加载处理结束!=====");
            IndividualTotalStep = 5;
            IndividualSceneFinish = true;
        }
    }

    void OnDeformDataPrepareComplete(DeformDataPrepareEndMessage message)
    {
        //开始读取可变数据
        startApplyDeformData();
        startApplyRealHumanDeformData();
        updateTotalProgress("可变人体数据下载");
    }

    void OnIndividualABComplete(IndividualABCompleteMessage message)
    {
        //X光人体数据下载完毕
        ContextToolsMain.getModule<IUI2DManager>().updateProgress("IndividualABManagerNew", 1);
        // Gender comes from the global user data, so the model load matches the bundle that was
        // selected for that gender.
        Gender gen = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData().Gender;
        ContextToolsMain.getModule<IIndividualModelManagerNew>().setGender(gen);
        ContextToolsMain.getModule<IIndividualModelManagerNew>().loadIndvidualModelFromAB();
        ContextToolsMain.getModule<IUI2DManager>().setCurrentShowText("数字人体加载中");
        updateTotalProgress("可变人体AB包下载");
    }

    void OnIssuePointDataCalcEnd(IssuePointDataCalcEndMessage message)
    {
        MyLog.log.Debug("疾病数据处理完毕！开始更新UI");
        IssuePointDataCalcComplete = true;
        ContextToolsMain.getModule<ISystemIconManager>().update3DIconStat();
        OnAttachIssuePoint();
        updateTotalProgress("疾病数据处理");
    }

    void OnAttachIssuePoint()
    {
        // The first of the two callers only decrements. The second reaches 0, resets the counter
        // and attaches the markers under the X-ray root.
        attachConditionReady--;
        if (attachConditionReady == 0)
        {
            MyLog.log.Debug("======开始挂载所有问题点叹号======");
            attachConditionReady = 2;
            NullObjectController.attachAllIssueToNullObj(individualRoot);
        }
    }

    void RecordModelDefaultMaterial()
    {
        // Materials are keyed by renderer name, so renderers that share a name keep one entry. The
        // store is cleared first so entries from a previous model do not remain.
        Renderer[] renders = ContextToolsMain.getModule<IIndividualModelManagerNew>().getRootNodeObject().GetComponentsInChildren<Renderer>();
        StaticDataFileManager.GetStaticModelMaterial().Clear();
        for (int i = 0; i < renders.Length; i++)
        {
            StaticDataFileManager.GetStaticModelMaterial().Set(renders[i].name, renders[i].material);
        }
    }

    void cacheWholeBodyModelTrans()
    {
        // The buffer is cleared before finding each whole-body path under the new root, so lookups
        // do not return transforms from a previous model.
        SearchObject.ClearFindChildBuffer();
        string[] paths = StaticDataFileManager.GetSysModelList(ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData().Gender, AnatomySystemType.wholeBody);
        GameObject root = ContextToolsMain.getModule<IIndividualModelManagerNew>().getRootNodeObject();
        if (root == null)
        {
            return;
        }
        foreach (string path in paths)
        {
            SearchObject.FindChildByBuffer(root.transform,path);
        }
    }

    void OnIndividualModeLoadComplete(IndividualModelLoadCompleteMessage message)
    {
        //开始做模型动画
        ContextToolsMain.getModule<IIndividualModelManagerNew>().playScaleAnimation();
        //缓存systemInfo用到的轮廓图形的Tran(给countDistance用)
        cacheWholeBodyModelTrans();
        //开始变形操作
        startApplyDeformData();
        //根据AB中的MaterialParam文件，做一些模型的Shader处理
        ContextToolsMain.getModule<IOtherModelEffectManager>().doOtherModelEffect();
        //模型Material记录，AB包中的模型每次都是从新生成的
        RecordModelDefaultMaterial();
        // This counts as one of the two events that attaching the issue markers waits for.
        OnAttachIssuePoint();
        //开始检测当前点击的圆球
        SearchObject.FindChild(HelixLineRoot, "CheckCurrentSystem").GetComponent<CheckCurrentSystemCollider>().canCheck = true;
        updateTotalProgress("可变人体模型显示");
    }

    /// <summary>
    /// 两个模型都准备好，开始执行变形动作
    /// </summary>
    void startApplyDeformData()
    {
        // For example, the first caller takes 2 to 1 and nothing happens; the second takes 1 to 0,
        // resets to 2 and starts the load.
        startApplyDeformCondition--;
        if (startApplyDeformCondition == 0)
        {
            MyLog.log.Debug("======开始应用可变数据======");
            ContextToolsMain.getModule<IUI2DManager>().setCurrentShowText("应用变形中");
            startApplyDeformCondition = 2;
            ContextToolsMain.getModule<IApplyDeformDataToModel>().startApplyDataLoad();
        }
    }

    void startApplyRealHumanDeformData()
    {
        // Same two-event pattern as startApplyDeformData, driven by deform readiness and the
        // second model load.
        startApplyRealHumanCondition--;
        if (startApplyRealHumanCondition == 0)
        {
            MyLog.log.Debug("======开始应用小倩采臣可变数据======");
            startApplyRealHumanCondition = 2;
            ContextToolsMain.getModule<IApplyRealHumanDeformData>().startApplyDataLoad();
        }
    }

    void OnXRayAndRealBodyBothOK()
    {
        // Runs once both deform completion handlers have called it.
        startShowStencilMaskCondition--;
        if (startShowStencilMaskCondition == 0)
        {
            MyLog.log.Debug("======开始显示透视球======");
            //X射线和两套真人的挂载和显示全部结束后执行
            startShowStencilMaskCondition = 2;
            // FindObjectOfType returns null if no such component is loaded, and the next line
            // would then throw.
            GlobalStatManager gsm = GameObject.FindObjectOfType<GlobalStatManager>();
            gsm.isFirstStart = false;
            stencilMaskBall.GetComponent<StencilMaskBallController>().show(true);
            stencilMaskBall.GetComponent<StencilMaskBallController>().moveTo("wholeBody");
            // Deferred by one frame, so closing the panel and notifying native code happen after
            // the ball has been shown.
            InvokeHelper.InvokeNextFrame(InformIndividualFinishLater);
        }
    }

    /// <summary>
    /// 晚执行1帧，消息在透视球显示之前执行
    /// </summary>
    void InformIndividualFinishLater()
    {
        //进度条消失
        ContextToolsMain.getModule<IUI2DManager>().closeProgressPanel();
        //场景的所有初始化工作结束
        GameObject.FindObjectOfType<SceneLoader_IndividualMain>().finishAllRoutin();
        //场景结束，通知原生
        ToPrimaryAPI.OnIndividualSceneFinish();
    }

    //问卷分数获取
    void OnSurveyResultGetEnd(SurveyResultGetEndMessage message)
    {
        //分数获取完毕!可以显示专家建议和LOD下载按钮了
        MyLog.log.Debug("======获取调查分数=====");
        // This only shows the buttons again; it does not touch any counter.
        ContextToolsMain.getModule<IUI2DManager>().showScreenButtons();
    }

    void OnApplyDeformDataComplete(ApplyDeformDataCompleteMessage message)
    {
        // Sets one of the two flags that OnToggleShowIssuePoint requires.
        ApplyDeformComplete = true;
        //变形执行完毕
        //x射线人体
        //显示系统按钮
        ContextToolsMain.getModule<ISystemIconManager>().showAllSysIcon(true);
        //显示螺旋线和球
        HelixLineRoot.gameObject.SetActive(true);
        // Throws if the HelixLine child or its LineRenderer is missing.
        SearchObject.FindChild(HelixLineRoot,"HelixLine").GetComponent<LineRenderer>().enabled = true;
        // Counts as one of the two events that showing the stencil ball waits for.
        OnXRayAndRealBodyBothOK();
        updateTotalProgress("应用可变人体数据");
    }

    //AB包处理完毕
    void OnRealHumanABComplete(RealHumanABCompleteMessage message)
    {
        MyLog.log.DebugFormat("小倩采臣AB包下载完毕");
        ContextToolsMain.getModule<IUI2DManager>().updateProgress("RealHumanABManager", 1);
        Gender gen = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData().Gender;
        ContextToolsMain.getModule<IRealHumanModelLoadManager>().setGender(gen);
        // Its load completion later arrives as RealHumanModelLoadCompleteMessage.
        ContextToolsMain.getModule<IRealHumanModelLoadManager>().loadIndvidualModelFromAB();
    }

    void OnRealHumanModelLoadComplete(RealHumanModelLoadCompleteMessage message)
    {
        MyLog.log.DebugFormat("小倩采臣模型加载和显示完毕");
        //开始读取可变人体数据
        startApplyRealHumanDeformData();
        //疾病数据下载处理
        ContextToolsMain.getModule<IIssuePointDataManager>().webGetIssuePointData();
        //问卷数据获取
        ContextToolsMain.getModule<ISurveyResultDataManager>().webGetSurveyResult();
        // Both requests run in the background; issue data completion comes back as
        // IssuePointDataCalcEndMessage.
        ContextToolsMain.getModule<IUI2DManager>().setCurrentShowText("健康数据同步中");
    }

    void OnApplyRealHumenDeformDataComplete(ApplyRealHumenDeformDataCompleteMessage message)
    {
        //开始一次消失动画
        AnimatorTools.enableWithAnim(modelroot_real.gameObject);
        // The object is activated after the animation call.
        modelroot_real.gameObject.SetActive(true);
        //球
        GameObject.Find("#assist#shadow_R").AddComponent<FollowTargetPosition>().target=GameObject.Find("rMetatarsals").transform;
        GameObject.Find("#assist#shadow_L").AddComponent<FollowTargetPosition>().target=GameObject.Find("lMetatarsals").transform;

        // The other of the two events that showing the stencil ball waits for.
        OnXRayAndRealBodyBothOK();
    }

    void OnToggleShowIssuePoint(ToggleShowIssuePointMessage message)
    {
        // Toggles are ignored until the issue data and the X-ray deform are both complete; each
        // accepted toggle flips the camera on or off.
        if (IssuePointDataCalcComplete && ApplyDeformComplete)
        {
            //两边都准备好，开始切换疾病点名称等的显示
            if (IssuePointDataShowing == false)
            {
                GameObject.Find("XRayCamera").GetComponent<Camera>().enabled = true;
                IssuePointDataShowing = true;
            }
            else
            {
                GameObject.Find("XRayCamera").GetComponent<Camera>().enabled = false;
                IssuePointDataShowing = false;
            }
        }
    }

    void OnCommonBackBtnClicked(CommonBackBtnClickedMessage message)
    {
        MyLog.log.DebugFormat("返回按钮被按下");
       
        // Only type "3" is handled; other back button types are only logged.
        if (message.type == "3")
        {
            //聚焦后，返回距离
            MessageManager.getInstance().Publish<DoFocusBackBtnMessage>(new DoFocusBackBtnMessage(this));
        }
    }

    /// <summary>
    /// Unsubscribes every handle but leaves them in the list; registMessages clears the list after
    /// calling this.
    /// </summary>
    public void Dispose()
    {
        foreach (IDisposable subcriber in messageHandlers)
        {
            subcriber.Dispose();
        }
    }
}
