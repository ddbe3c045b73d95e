/*
 * Button that logs and calls ToPrimaryAPI.ToVirus when clicked. ToVirus is public, so other code
 * can make the same call without the button. Showing and closing add nothing.
 */
using UnityEngine.UI;

public class VirusButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "VirusButton";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/VirusButton";
    }

    void onBtnClick()
    {
        MyLog.log.Debug("疫情按钮点击！");
        ToVirus();
    }

    public void ToVirus()
    {
        ToPrimaryAPI.ToVirus();
    }

    protected override void registEvent(UnityEngine.GameObject root)
    {
        var Btn = root.GetComponent<Button>();

        Btn.onClick.AddListener(() => { onBtnClick(); });
    }

    protected override void OnShow(UnityEngine.GameObject root)
    {
    }

    protected override void OnClose(UnityEngine.GameObject root)
    {
    }
}
