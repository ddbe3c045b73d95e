/*
 * A panel loaded from the 3D_lsd resource path with three buttons found by child name. Each button
 * logs its click, and the discovery button also starts the full-body UI on the scene's
 * StencilMaskBallController.
 */
using UnityEngine;
using UnityEngine.UI;

using Loxodon.Framework.Messaging;
using LitJson;

public class MainUIPanelController : UI2DBase_M
{
    Button DiscoveryBtn;
    Button HomeBtn;
    Button LoginBtn;
    
    protected override string getName()
    {
        return "MainUIPanelController";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/3D_lsd/MainUIPanel";
    }

    protected override void OnShow(GameObject root)
    {
    }
 

    protected override void registEvent(GameObject root)
    {
        // Transform.Find with a plain name searches only direct children, so these buttons must
        // sit directly under root.
        DiscoveryBtn = root.transform.Find("DiscoveryHealth").GetComponent<Button>();
        HomeBtn = root.transform.Find("Home").GetComponent<Button>();
        LoginBtn = root.transform.Find("Login").GetComponent<Button>();

        // Clearing listeners first means repeated registEvent calls leave one handler per button
        // instead of stacking duplicates.
        DiscoveryBtn.onClick.RemoveAllListeners();
        HomeBtn.onClick.RemoveAllListeners();
        LoginBtn.onClick.RemoveAllListeners();

        DiscoveryBtn.onClick.AddListener(()=> { OnDiscoveryBtnClick(); });
        HomeBtn.onClick.AddListener(() => { OnHomeBtnClick(); });
        LoginBtn.onClick.AddListener(() => { OnLoginBtnClick(); });

    }

    private void OnLoginBtnClick()
    {
        MyLog.log.Debug("OnLoginBtnClick");
    }

    private void OnHomeBtnClick()
    {
        MyLog.log.Debug("OnHomeBtnClick");
    }

    private void OnDiscoveryBtnClick()
    {
        MyLog.log.Debug("OnDiscoveryBtnClick");//20191018 隐藏系统UI
        string curr = GameObject.FindObjectOfType<CheckCurrentSystemCollider>().currEnableSys;
        GameObject.FindObjectOfType<StencilMaskBallController>().startShowFullBodyUI();
        
    }

    protected override void OnClose(GameObject root)
    {
    }
}
