/*
 * Main-screen button whose click logs and calls ToPrimaryAPI.OnDguidClick with an empty string.
 * The listener is added to the Button on the root object itself, and the click passes no canClick
 * check.
 */
using UnityEngine;
using UnityEngine.UI;

public class DGuideButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "PainBtn";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/PainBtn";
    }
    /// <summary>
    /// 点击方法
    /// </summary>
    private void onBtnClick()
    {
        MyLog.log.Debug("哪疼点哪按钮点击！");
        ToPrimaryAPI.OnDguidClick("");
    }
    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
    }

    protected override void registEvent(GameObject root)
    {
        root.GetComponent<Button>().onClick.AddListener(() =>
        {
            onBtnClick();
        });
    }
}
