/*
 * Drives the guide UI from messages. init subscribes the handlers and creates a progress tracker,
 * and each handler then does one job: it opens or hides the main screen, opens a deeper level view
 * for a tapped model part, or shows or closes a loading panel. The asset-bundle and model
 * load-complete messages each mark their step as finished, and Update pushes the combined progress
 * to the panel every frame while it shows. Dispose releases every subscription and then destroys
 * the manager's GameObject.
 */
using Loxodon.Framework.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DGuideUIManager : MonoBehaviour, IDGuideUIManager
{
    /// <summary>
    /// Tokens from both messengers; disposing them in Dispose stops any further callbacks.
    /// </summary>
    private List<IDisposable> messageHandlers = new List<IDisposable>();
    private ProgressPanelController progress;

    Dictionary<Type, GameObject> UIDic = new Dictionary<Type, GameObject>();
    private DGuideMainUI MainUI;
    private ProgressCaculator progressCaculator;

    public void Dispose()
    {
        foreach (var item in messageHandlers)
        {
            item.Dispose();
        }


        Destroy(this.gameObject);
    }

    public void init()
    {
        registMessages();
        progressCaculator = new ProgressCaculator(2);
    }


    /// <summary>
    /// 注册项目内消息
    /// </summary>
    private void registMessages()
    {
        messageHandlers.Clear();

        var messenger = MessageManager.getInstance();
        IDisposable handle;


        // The progress-panel message comes from the DGuide messenger, while the other
        // subscriptions use the default one.
        handle = MessageManager.getInstance(MessagerType.DGuide).Subscribe<ShowProgressPanelMessage>(OnShowProgressPanel);
        messageHandlers.Add(handle);

        //监听AB包下载完成消息
        handle = messenger.Subscribe<DGuideABCompleteMessage>(OnStartProgressDown);
        messageHandlers.Add(handle);

        //监听模型加载完成消息
        handle = messenger.Subscribe<DGuideModelLoadCompleteMessage>(OnStartProgressDown);
        messageHandlers.Add(handle);

        //打开向导界面
        handle = messenger.Subscribe<DGuideScendLevelUIShowMessage>(OnLevelUIShow);
        messageHandlers.Add(handle);

        //设置主界面是否显示
        handle = messenger.Subscribe<DGuideMainLevelUIShowMessage>(OnMainUIShow);
        messageHandlers.Add(handle);

    }

    /// <summary>
    /// 主界面显示模式设置
    /// </summary>
    /// <param name="message"></param>
    private void OnMainUIShow(DGuideMainLevelUIShowMessage message)
    {
        // Create builds a new main screen and replaces the stored reference. Show is then applied
        // to whichever screen is stored; with none stored, the message has no effect.
        if (message.Create)
        {
            var ui = new DGuideMainUI();
            ui.show();
            MainUI = ui;
        }

        if (MainUI != null)
        {
            MainUI.rootNode.SetActive(message.Show);
        }

    }

    /// <summary>
    /// 接受第二级UI显示的消息
    /// </summary>
    /// <param name="message"></param>
    private void OnLevelUIShow(DGuideScendLevelUIShowMessage message)
    {
        // Hides the main screen first, so MainUI must already exist, meaning an earlier
        // DGuideMainLevelUIShowMessage had Create set.
        MainUI.rootNode.SetActive(false);

        // The tree node is matched by the tapped model object's name under XMindTreeRoot; if no
        // node matches, no view is opened.
        Transform target = SearchObject.FindChild(GameObject.Find("XMindTreeRoot").transform, message.mHitMessage.HitTarget.name);
        if(message.UILevel == DGuideUILevel.First)
        {
            if (target != null)
            {
                target.GetComponent<DGuideTreeNodeProperties>();
                UILineItem newitem = new UILineItem(message.mHitMessage.HitTarget, null);
                newitem.Create();
            }
        }
        //第三级UI
        if (message.UILevel == DGuideUILevel.Third)
        {
            if (target != null)
            {
                target.GetComponent<DGuideTreeNodeProperties>();

                ThirdLevelUI ui = new ThirdLevelUI();
                ui.ParentDataTrs = target;
                ui.show();
            }
        }
        //第四级UI
        if (message.UILevel == DGuideUILevel.Fouth)
        {
            // The fourth level shows the third-level list and then the fourth-level list for the
            // same node.
            if (target != null)
            {
                target.GetComponent<DGuideTreeNodeProperties>();

                ThirdLevelUI ui = new ThirdLevelUI();
                ui.ParentDataTrs = target;
                ui.show();
            }
            if (target != null)
            {
                target.GetComponent<DGuideTreeNodeProperties>();

                FouthLevelUI ui = new FouthLevelUI();
                ui.ParentDataTrs = target;
                ui.show();
            }
        }

    }


    /// <summary>
    /// 显示进度条
    /// </summary>
    private ProgressPanelController showProgressPanel()
    {
        // The panel is built once and reused on later shows, while the tracker's init is called on
        // every show.
        if (progress == null)
        {
            progress = new ProgressPanelController("DGuide_Layer_Top", 3);
        }


        progressCaculator.init();

        progress.show();
        progress.setShowText("正在为您加载哪疼点哪，请稍候...");
        return progress;
    }

    /// <summary>
    /// 关闭进度条
    /// </summary>
    private void closeProgressPanel()
    {
        if (progress != null)
        {
            progress.close();
        }
    }

    //监听进度变化的消息
    public void updateProgress(string stepName, float p)
    {
        progressCaculator.setProgress(stepName, p);
    }

    /// <summary>
    /// 监听模型进度事件
    /// </summary>
    /// <param name="message"></param>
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

    /// <summary>
    /// 刷新进度条
    /// </summary>
    private void Update()
    {
        // The tracker's total is pushed, and the panel's Update is driven, only while the panel
        // exists and is showing.
        if (progress != null && progress.isShowing)
        {
            progress.updateProgress(progressCaculator.getTotalProgress());
            progress.Update();
        }
    }

    /// <summary>
    /// Both load-complete messages land here. The step key is the sender's runtime type name, so
    /// two senders of the same type mark the same step.
    /// </summary>
    private void OnStartProgressDown(MessageBase message)
    {
        //获得该类型进度加载完毕
        updateProgress(message.Sender.GetType().Name, 1);
        MyLog.log.DebugFormat("{0}更新了进度！次数{1}", message.Sender.ToString(), 1f);
    }
}
