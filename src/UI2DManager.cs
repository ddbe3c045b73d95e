/*
 * Owns the 2D UI: lazily created button and user-icon controllers, a foreground progress panel
 * driven by a 7-step ProgressCaculator, and a background panel driven by a 3-step one. Loaders
 * report progress per step through updateProgress, keyed by their type name. Every frame Update
 * pushes the calculated total into each panel that is showing, and for the foreground panel it
 * also sends ToPrimaryAPI an integer percent. init must run before any progress is reported,
 * because it creates both calculators and the message subscription. The foreground panel opens and
 * closes on ShowProgressPanelMessage.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Loxodon.Framework.Messaging;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class UI2DManager : MonoBehaviour, IUI2DManager
{
    private AnalysisButtonController analysicButton;

    private BodyPediaButtonController bodyPediaButton;

    private DiseasePediaButtonController diseasePediaButton;

    private CheckPediaButtonController checkoutPediaButton;

    //数据按钮
    private DataButtonController dataButton;

    //显示用户信息的控制器
    private UserIconController iconShow;

    //天折内参面板
    private LSDMainPanel lsdPanel;

    //进度条
    private ProgressPanelController progress;

    //后台进度条
    private BackgroundProgressPanelController backgroundProgress;

    private ProgressCaculator progressCaculator;

    private ShowIssueButtonController showissuecontroller;

    private ProgressCaculator backgroundProgressCaculator;

    /// <summary>
    /// The number of steps the foreground calculator is built with; it is also passed again each
    /// time the panel opens.
    /// </summary>
    private int ALL_STEP = 7;

    private int BACKGROUND_ALL_STEP = 3;

    private string currentWorkShowText = "";

    private List<IDisposable> messageHandlers = new List<IDisposable>();

    private ActivityButtonController activityButton;

    private DGuideButtonController dGuideButton;


    private int addprogresscount = 0;


    public void Dispose()
    {
        // Subscriptions are disposed before the object is destroyed, so no handler reaches it
        // afterwards.
        foreach (var handler in messageHandlers)
        {
            handler.Dispose();
        }

        Destroy(gameObject);
    }

    public void init()
    {
        registMessages();
        addprogresscount = 0;
        // The calculators are created here, so updateProgress and Update need init to have run.
        progressCaculator = new ProgressCaculator(ALL_STEP);
        backgroundProgressCaculator = new ProgressCaculator(BACKGROUND_ALL_STEP);
    }

    private void registMessages()
    {
        messageHandlers.Clear();


        messageHandlers.Add(MessageManager.getInstance().Subscribe<ShowProgressPanelMessage>(OnShowProgressPanel));
    }

    public void showBackgroundProgress()
    {
        if (backgroundProgress == null)
        {
            // Created once and then reused; closing this panel does not discard the controller.
            backgroundProgress = new BackgroundProgressPanelController("Main_UITopLayer", 4f);
        }

        backgroundProgress.show();
    }

    public void closeBackgroundProgress()
    {
        if (backgroundProgress != null)
        {
            backgroundProgress.close();
        }
    }

    public void updateBackgroundProgress(string stepName, float p)
    {
        // Goes to the background calculator only; the foreground total is not affected.
        backgroundProgressCaculator.setProgress(stepName, p);
    }

    public void showScreenButtons()
    {
        if (analysicButton == null)
        {
            analysicButton = new AnalysisButtonController();
        }

        // Each controller is created on the first call only, while show runs on every call.
        analysicButton.show();
        analysicButton.updatePoint();


        if (bodyPediaButton == null)
        {
            bodyPediaButton = new BodyPediaButtonController();
        }

        bodyPediaButton.show();


        if (diseasePediaButton == null)
        {
            diseasePediaButton = new DiseasePediaButtonController();
        }

        diseasePediaButton.show();

        if (checkoutPediaButton == null)
        {
            checkoutPediaButton = new CheckPediaButtonController();
        }

        checkoutPediaButton.show();
    }

    public void showIconUI()
    {
        if (iconShow == null)
        {
            iconShow = new UserIconController();
        }

        iconShow.show();
        iconShow.updateContent();
    }


    private ProgressPanelController showProgressPanel()
    {
        if (progress == null)
        {
            progress = new ProgressPanelController("Main_UITopLayer", 4f);
        }

        // The calculator is reset each time the panel opens, so every showing starts from zero.
        progressCaculator.init(ALL_STEP);

        progress.show();

        return progress;
    }

    public void closeProgressPanel()
    {
        if (progress != null)
        {
            progress.close();
        }

        // Dropping the controller means the next open builds a new panel.
        progress = null;
    }

    public void updateProgress(string stepName, float p)
    {
        // Callers report under their type name; for example, the model loaders send 1 when they
        // finish.
        progressCaculator.setProgress(stepName, p);
    }

    private void OnShowProgressPanel(ShowProgressPanelMessage message)
    {
        if (message.m_isOpen)
        {
            showProgressPanel();
        }
        else
        {
            closeProgressPanel();
        }
    }

    public void UpdateIconContent()
    {
        // iconShow exists only after showIconUI has been called.
        iconShow.updateContent();
    }

    private void Update()
    {
        if (progress != null && progress.isShowing)
        {
            var tmpPercent = progressCaculator.getTotalProgress();

            progress.updateProgress(tmpPercent);

            progress.Update();

            // The total is truncated, not rounded: 0.456 becomes 45. It is sent with the current
            // status text on every frame while the panel shows.
            ToPrimaryAPI.NotifyProgressPercent(Mathf.FloorToInt(tmpPercent * 100), currentWorkShowText);
        }
  

        if (backgroundProgress != null && backgroundProgress.isShowing)
        {
            var tmpPercent = backgroundProgressCaculator.getTotalProgress();
            backgroundProgress.updateProgress(tmpPercent);

            backgroundProgress.Update();
        }

   
    }

    public void setCurrentShowText(string str)
    {
        currentWorkShowText = str;
    }


    private void OnStartProgressDown(MessageBase message)
    {
        // Marks the sender's step as finished by reporting 1 under the sender's type name.
        updateProgress(message.Sender.GetType().Name, 1);
        MyLog.log.DebugFormat("{0}更新了进度！次数{1}", message.Sender.GetType().Name, 1);
    }
}
