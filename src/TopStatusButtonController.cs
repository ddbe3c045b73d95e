/*
 * Top bar for one anatomy system, whose button leaves the system view. On show it labels the bar
 * with the cname of the entry matching System and opens a normal-state panel when IssueCount is
 * zero. The button or a DoFocusBackBtnMessage restores the main canvas and helix, closes the bar
 * and moves the camera. It also destroys everything under Main_UILayer_1 and resets the system's
 * models to default materials. Then it clears highlights and issue marks and re-enables
 * modelroot_real. System, HelixRoot and IssueCount must be set before showing.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TopStatusButtonController : UI2DBase_Disease
{
    private IDisposable focusBackHandler;

    protected override string getName()
    {
        return "TopUI";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/TopUI";
    }

    protected override void OnClose(GameObject root)
    {
        if (systemnormalui != null)
        {
            systemnormalui.close();
            systemnormalui = null;
        }
    }

    protected override void OnShow(GameObject root)
    {
        string name = "";
        var systeminfo = StaticDataFileManager.GetSystemInfo();
        // If several entries match, the last one wins; no match leaves the label empty.
        for (int i = 0; i < systeminfo.SystemContent.Length; i++)
        {
            if (systeminfo.SystemContent[i].system == System)
            {
                name = systeminfo.SystemContent[i].cname;
            }
        }

        root.GetComponentInChildren<Text>().text = name;

        if (IssueCount == 0)
        {
            // Created on first need and reused until OnClose clears it.
            if (systemnormalui == null)
            {
                systemnormalui = new SystemNormalPanelController();
            }

            systemnormalui.systemName = name;
            systemnormalui.show();
        }
    }

    protected override void registEvent(GameObject root)
    {
        var Btn = root.GetComponentInChildren<Button>();

        Btn.onClick.AddListener(() => { onBtnClick(); });

        // A DoFocusBackBtnMessage runs the same path as pressing the button, until the bar goes back.
        focusBackHandler?.Dispose();
        focusBackHandler = MessageManager.getInstance().Subscribe<DoFocusBackBtnMessage>(OnDoFoucsBackBtn);
    }

    private void OnDoFoucsBackBtn(DoFocusBackBtnMessage message)
    {
        onBtnClick();
    }

    void onBtnClick()
    {
        MyLog.log.Debug("当前系统返回按钮点击！");
        //打开helix模型
        HelixRoot.SetActive(true);
        var MainCanvas = GameObject.Find("MainCanvas");
        for (int i = 0; i < MainCanvas.transform.childCount; i++)
        {
            MainCanvas.transform.GetChild(i).gameObject.SetActive(true);
        }

        close();
        focusBackHandler?.Dispose();
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, true));

        // Children of Main_UILayer_1 are destroyed, not hidden, so they must be rebuilt to be seen
        // again.
        var StatusSceneCanvas = GameObject.Find("Main_UILayer_1");

        for (int i = 0; i < StatusSceneCanvas.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(StatusSceneCanvas.transform.GetChild(i).gameObject);
        }

        ModelRenderEffect mre = GameObject.Find("ModelRenderEffectSetting").GetComponent<ModelRenderEffect>();
        AnatomySystemType asys;
        // If System is not an AnatomySystemType name, or no user info exists, the method stops
        // here. Materials, highlights, issue marks, modelroot_real and the stencil ball are then
        // left as they were.
        if (!Enum.TryParse<AnatomySystemType>(System, out asys))
            return;
        var userinfoManager = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        if (userinfoManager == null)
        {
            return;
        }

        if (userinfoManager.getUserInfoData() == null)
        {
            return;
        }

        //将目标恢复为默认mtr
        var maplist = StaticDataFileManager.GetSysModelList(userinfoManager.getUserInfoData().Gender, asys);
        mre.RegainDefaultMaterial(maplist, true);
        mre.clearHighlight();
        NullObjectController.hideAllIssueMar();
        // Found on the first click and cached for later clicks.
        if (modelroot_real == null)
        {
            modelroot_real = GameObject.Find("modelroot_real");
        }
        AnimatorTools.enableWithAnim(modelroot_real);

        // Unlike the panel back path, the ball is restored and then hidden.
        GameObject.FindObjectOfType<StencilMaskBallController>().restoreToNormal();
        GameObject.FindObjectOfType<StencilMaskBallController>().show(false);
    }

    public string System;
    public GameObject HelixRoot;
    /// <summary>
    /// Zero makes OnShow open the normal panel.
    /// </summary>
    public int IssueCount;
    GameObject modelroot_real;

    SystemNormalPanelController systemnormalui;
}
