/*
 * Owns the 2D UI of the high-sugar scene: the glucose bar, the player icon, the symptom detail
 * panel and a loading progress panel. The bar, detail and progress controllers are created lazily
 * and then reused. Per-step progress values arrive keyed by name from the downloader and model
 * loader, are combined by a ProgressCaculator, and are pushed to the panel each frame while it
 * shows. Progress-panel and slider messages come through GaoXueTang subscriptions set up in init.
 */
using System.Collections.Generic;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using UnityEngine;

public class HighSugerUI2DManager : MonoBehaviour, IHighSugerUI2DManager
{
    private HighSugerValueBarController sugerbarui;
    private ProgressPanelController progress;
    private ProgressCaculator progressCaculator;

    private List<System.IDisposable> messageHandlers = new List<System.IDisposable>();
    private HighSugerPlayerIconController icon;
    private HighSugerDiseaseShowController highSugerDiseaseShowController;

    public void showSugerBarUI()
    {
        if (sugerbarui == null)
        {
            sugerbarui = new HighSugerValueBarController();
        }
        sugerbarui.show();
    }

    public void setHighSugerBarValue(float val)
    {
        // Needs showSugerBarUI to have run first, because sugerbarui is only created there.
        sugerbarui.setSugerVal(val);
    }

    public void init()
    {
        registMessages();
        ShowIcon();
        // The steps that report into this calculator in this scene are HighSugerABDownloader and
        // HighSugerModelLoader.
        progressCaculator = new ProgressCaculator(2);
    }

    public void showIconDetail(string _title)
    {
        // Reuses one detail controller and replaces its content with each new title.
        if (highSugerDiseaseShowController == null)
        {
            highSugerDiseaseShowController = new HighSugerDiseaseShowController();
        }
        highSugerDiseaseShowController.setShowContent(_title);
        highSugerDiseaseShowController.show();
    }

    public void ShowIcon()
    {
        // Without a SceneLoader_HighSuger, the icon controller is still created but never shown.
        icon = new HighSugerPlayerIconController();
        if (GameObject.FindObjectOfType<SceneLoader_HighSuger>() == null)
        {
            MyLog.log.Error("没有全局场景");
            return;
        }
        icon.type = GameObject.FindObjectOfType<SceneLoader_HighSuger>().type;
        icon.show();
    }

    private void registMessages()
    {
        // Drops earlier subscriptions so init can run again without duplicate handlers.
        messageHandlers.ForEach(h => h.Dispose());
        messageHandlers.Clear();
        Messenger mms = MessageManager.getInstance(MessagerType.GaoXueTang);
        System.IDisposable mh;
        mh = mms.Subscribe<ShowProgressPanelMessage>(OnShowProgressPanel);
        messageHandlers.Add(mh);

        mh = mms.Subscribe<SliderHandlePointerEventMessage>(OnSugerSliderEventCome);
        messageHandlers.Add(mh);
    }
    private ProgressPanelController showProgressPanel()
    {
        if (progress == null)
        {
            progress = new ProgressPanelController("HighSuger_UILayer4", 5.0f);
        }
        // The calculator's init runs on each show, before the panel becomes visible.
        progressCaculator.init();
        progress.show();
        progress.setShowText("正在为您加载慢病管理，请稍候...");
        return progress;
    }

    private void OnSugerSliderEventCome(SliderHandlePointerEventMessage message)
    {
        sugerbarui.OnControlHandleEvent(message.target,
            message.isRelease);
    }

    private void closeProgressPanel()
    {
        if (progress != null)
        {
            progress.close();
        }
    }

    public void updateProgress(string stepName, float p)
    {
        // stepName is a reporter's type name, and updateTotalProgress later sets the same key to 1
        // when that reporter finishes.
        progressCaculator.setProgress(stepName, p);
    }

    // Update is called once per frame
    void Update()
    {
        // Until the bar exists nothing updates here, including the progress panel below.
        if (sugerbarui == null)
        {
            return;
        }
        //血糖滑动条实时刷新状态
        sugerbarui.doUpdate();

        if (progress != null && progress.isShowing)
        {
            // The combined progress is copied to the panel, and the panel's own Update runs, only
            // while it is showing.
            progress.updateProgress(progressCaculator.getTotalProgress());
            progress.Update();
        }
    }

    public void updateTotalProgress(MessageBase message)
    {
        updateProgress(message.Sender.GetType().Name,1);
        MyLog.log.DebugFormat("{0}更新了进度！次数{1}", message.Sender.GetType().Name, 1);
    }

    #region IDisposable Support
    public void Dispose()
    {
        foreach (var handle in messageHandlers)
        {
            handle.Dispose();
        }

        // Destroys this manager's GameObject after releasing the subscriptions.
        Destroy(this.gameObject);
    }
    #endregion

    private void OnShowProgressPanel(ShowProgressPanelMessage message)
    {
        // A true m_isOpen shows the panel, creating it on first use; false closes it if it was
        // ever created.
        if (message.m_isOpen)
        {
            showProgressPanel();
            return;
        }
        closeProgressPanel();
    }

}
