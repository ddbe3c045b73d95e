/*
 * Owns the time machine's 2D UI: a progress panel, a time slider and a disease info panel. init
 * subscribes to ShowProgressPanelMessage on the TimeMachine bus and creates a two-step
 * ProgressCaculator. Loading steps report under their type names, and Update pushes the
 * calculator's total into the panel every frame while the panel is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using Loxodon.Framework.Contexts;

using Loxodon.Log;

using Loxodon.Framework.Services;
using Loxodon.Framework.Messaging;

public class TimeMachineUI2DManager : MonoBehaviour, ITimeMachineUI2DManager, IDisposable
{
    ProgressPanelController progress;
    ProgressCaculator progressCaculator;
    TimeConrolSliderController timeControlSlider;
    List<IDisposable> messageHandlers = new List<IDisposable>();

    DiseaseSimpleInfoPanelController diseaseSimpleInfoPanelController;
    public void init()
    {
        MyLog.log.Debug("初始化时光机2DUI");
        registMessages();
        // Two steps, one for each reporter: the bundle downloader and the model loader.
        progressCaculator = new ProgressCaculator(2);
        timeControlSlider = new TimeConrolSliderController();
        timeControlSlider.show();
        diseaseSimpleInfoPanelController = new DiseaseSimpleInfoPanelController();
        diseaseSimpleInfoPanelController.show();
        // Must follow show, which caches the Text fields that setContent writes to.
        diseaseSimpleInfoPanelController.setContent("zf02");
    }
    private void registMessages()
    {
        // Disposes old subscriptions so that re-running init does not handle each message twice.
        messageHandlers.ForEach(h => h.Dispose());
        messageHandlers.Clear();
        MessageManager.getInstance();
        IDisposable handler = MessageManager.getInstance(MessagerType.TimeMachine).Subscribe<ShowProgressPanelMessage>(OnShowProgressPanel);
        messageHandlers.Add(handler);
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
    private ProgressPanelController showProgressPanel()
    {
        // The panel is created on first show and reused; each show resets the calculator so
        // progress starts over.
        if (progress == null)
        {
            progress = new ProgressPanelController("TMPlayer_UILayer4",5f);
        }
        progressCaculator.init();
        progress.show();
        progress.setShowText("正在为您加载时光机，请稍候...");
        return progress;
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
        progressCaculator.setProgress(stepName, p);
    }
    public void updateTotalProgress(MessageBase message)
    {
        // A finished step is set to 1 under the sender's type name, the same name that sender's
        // OnUpdateProgress uses.
        updateProgress(message.Sender.GetType().Name, 1);
        MyLog.log.DebugFormat("{0}更新了进度！次数{1}", message.Sender.GetType().Name,1);
    }
    public void Dispose()
    {
        foreach (IDisposable messageHandler in messageHandlers)
        {
            messageHandler.Dispose();
        }
        // Destroying the GameObject also removes this component.
        Destroy(gameObject);
    }
    private void Update()
    {
        if (progress != null)
        {
            // The total is pushed and the panel updated only while it is showing; before the first
            // show, progress is null and nothing happens.
            if (progress.isShowing)
            {
                progress.updateProgress(progressCaculator.getTotalProgress());
                progress.Update();
            }
        }
    }


    public void ShowTimeSliderPanel()
    {
        timeControlSlider.show();
    }
}
