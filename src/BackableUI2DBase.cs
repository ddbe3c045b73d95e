/*
 * Base class for full-screen panels that have a BackBtn and return the scene to its main view.
 * Each show subscribes to DoFocusBackBtnMessage, so the message and the button both reach
 * OnBackBtnClick. That method shows HelixRoot, closes the panel, ends the subscription and
 * publishes two camera messages. It then reactivates every child of MainCanvas and shows and
 * restores the stencil ball. HelixRoot must be assigned before a back press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BackableUI2DBase : UI2DBase
{
    /// <summary>
    /// Filled once per instance, at construction, from the issue-point module; subclasses read
    /// their disease and status lists from it.
    /// </summary>
    protected IssuePointDataStructure issuePointData =
            ContextToolsMain.getModule<IIssuePointDataManager>().getIssuePointDataStructure();
    public GameObject HelixRoot;
    private IDisposable focusBackHandler;


    protected override string getUIParent()
    {
        return "SpecialCanvasUIRoot";
    }

    public void OnBackBtnClick()
    {
        MyLog.log.Debug("当前系统返回按钮点击！");
        HelixRoot.SetActive(true);
        close();
        focusBackHandler?.Dispose();
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, true));
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, false, true, false, false, false));
        var MainCanvas = GameObject.Find("MainCanvas");
        // Every direct child of MainCanvas is switched on, whatever state it had before this panel
        // opened.
        for (int i = 0; i < MainCanvas.transform.childCount; i++)
        {
            MainCanvas.transform.GetChild(i).gameObject.SetActive(true);
        }

        GameObject.FindObjectOfType<StencilMaskBallController>().show(true);
        GameObject.FindObjectOfType<StencilMaskBallController>().restoreToNormal();
    }

    protected override void registEvent(GameObject root)
    {
        var Btn = SearchObject.FindChild(root.transform, "BackBtn").GetComponent<Button>();
        Btn.onClick.AddListener(() => { OnBackBtnClick(); });
    }

    protected override void OnShow(GameObject root)
    {
        // A DoFocusBackBtnMessage runs the same path as pressing BackBtn, until the panel goes back.
        focusBackHandler?.Dispose();
        focusBackHandler = MessageManager.getInstance().Subscribe<DoFocusBackBtnMessage>(OnDoFoucsBackBtn);
    }

    private void OnDoFoucsBackBtn(DoFocusBackBtnMessage message)
    {
        OnBackBtnClick();
    }
}
