/*
 * Static show/close pairs manage three lazily created panels: the info panel, the user icon and
 * the current-state panel. Each close nulls its field, so the next show builds a fresh instance.
 * The instance side subscribes to ShowProgressPanelMessage on the GaoXueYa messenger and opens or
 * closes a progress panel in response. While that panel is showing, Update pushes it the total
 * from a ProgressCaculator every frame. Loaders report step progress through updateProgress, keyed
 * by their type name. init creates the calculator, so it must run before any progress is reported.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using Loxodon.Log;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BloodUI2DManager : MonoBehaviour, IBloodUI2DManager
{
    /// <summary>
    /// These fields are static, so they are shared across manager instances and persist through
    /// scene refreshes.
    /// </summary>
    private static BloodInfoPanelController bloodinfoui;
    private static DiseasePlayerIconController icon;
    private static BloodShowCurStatController bloodcurshowStat;
    private ProgressPanelController progress;

    /// <summary>
    /// 显示血压血管详述界面
    /// </summary>
    /// <param name="type"></param>
    public static void showBloodInfoUI(BloodInfoUIType type)
    {
        if (bloodinfoui == null)
        {
            bloodinfoui = new BloodInfoPanelController();
        }
        bloodinfoui.show();
        // setShowType runs after show, so the panel's children already exist when the text is set.
        bloodinfoui.setShowType(type);
    }

    public static void ShowIcon()
    {
        // A new controller is created on every call and replaces the previous reference.
        icon = new DiseasePlayerIconController();
        if (GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>() == null)
        {
            MyLog.log.Error("没有全局场景");
            return;
        }

        // The type is copied from the scene loader. A value of 0 makes the icon hide an image and
        // allows the native detail call.
        icon.type = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().type;
        icon.show();
    }

    public static void CloseIcon()
    {
        if (icon != null)
        {
            icon.close();
            icon = null;
        }
    }

    public static void closeBloodInfoUI()
    {
        if (bloodinfoui != null)
        {
            bloodinfoui.close();
            // The field is nulled so the next showBloodInfoUI builds a new panel instead of
            // reusing a closed one.
            bloodinfoui = null;
        }
    }

    public static void setCurrentCameraStat(int index)
    {
        if (bloodcurshowStat == null)
        {
            bloodcurshowStat = new BloodShowCurStatController();
        }
        bloodcurshowStat.show();
        bloodcurshowStat.setShowType(index);
    }

    public static void closeCurrentCameraStat()
    {
        if (bloodcurshowStat != null)
        {
            bloodcurshowStat.close();
            bloodcurshowStat = null;
        }
    }

    public void init()
    {
        registMessages();
        // The calculator is rebuilt on every init, which discards step values from before a
        // refresh.
        progressCaculator = new ProgressCaculator(2);
    }

    private ProgressCaculator progressCaculator;

    private void registMessages()
    {
        // init runs again on each refresh, so the earlier subscriptions are disposed and the list
        // reset before the new subscription is added.
        messageHandlers.ForEach(subscription => subscription.Dispose());
        messageHandlers.Clear();
        Messenger mgr = MessageManager.getInstance();
        // This subscribes on the GaoXueYa messenger, not the default one, so
        // ShowProgressPanelMessage has to be published there (DiseasePlayerStarter.runMainRoutine
        // does so).
        IDisposable handler = MessageManager.getInstance(MessagerType.GaoXueYa).Subscribe<ShowProgressPanelMessage>(OnShowProgressPanel);
        messageHandlers.Add(handler);
    }

    private ProgressPanelController showProgressPanel()
    {
        if (progress == null)
        {
            // The panel is created once and kept after close, so later opens reuse the same
            // instance.
            progress = new ProgressPanelController("DPlayer_UILayer4", 5);
        }
        // The calculator is reset on each open, so the bar starts again from the beginning.
        progressCaculator.init();
        progress.show();
        progress.setShowText("正在为您加载慢病管理，请稍候...");
        return progress;
    }

    private void closeProgressPanel()
    {
        // Closing keeps the instance. Update stops feeding it because isShowing is checked there.
        if (progress != null)
        {
            progress.close();
        }
    }

    public void updateProgress(string stepName, float p)
    {
        progressCaculator.setProgress(stepName, p);
    }

    /// <summary>
    /// 每帧更新所有UI的表达，这样保证动画播放顺畅
    /// </summary>
    void Update()
    {
        // The bar is only fed while the panel is open, so a closed panel costs nothing per frame.
        if (progress != null && progress.isShowing)
        {
            progress.updateProgress(progressCaculator.getTotalProgress());
            progress.Update();
        }
    }

    /// <summary>
    /// 更新总进度
    /// </summary>
    /// <param name="message"></param>
    public void updateTotalProgress(MessageBase message)
    {
        // The sender's type name is the step key, matching the names the downloader and loader use
        // with GetType().Name. For example, a HighBloodABCompleteMessage sent by
        // HighbloodABDownloader sets the step "HighbloodABDownloader" to 1.
        updateProgress(message.Sender.GetType().Name, 1);
        MyLog.log.DebugFormat("{0}更新了进度！次数{1}", message.Sender.GetType().Name, 1);
    }

    private List<IDisposable> messageHandlers = new List<IDisposable>();

    /// <summary>
    /// Disposes the subscriptions and then destroys the manager's own GameObject.
    /// </summary>
    public void Dispose()
    {
        foreach (IDisposable handler in messageHandlers)
        {
            handler.Dispose();
        }
        GameObject.Destroy(gameObject);
    }

    private void OnShowProgressPanel(ShowProgressPanelMessage message)
    {
        if (message.m_isOpen)
        {
            showProgressPanel();
            return;
        }
        closeProgressPanel();
    }
}
