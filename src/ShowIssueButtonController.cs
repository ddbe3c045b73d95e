/*
 * Button that, when canClick allows it, publishes a ToggleShowIssuePointMessage with true. Showing
 * and closing add nothing.
 */
using UnityEngine.UI;

public class ShowIssueButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "ShowIssueButton";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/ShowIssueButton";
    }

    protected override void OnShow(UnityEngine.GameObject root)
    {
    }

    protected override void registEvent(UnityEngine.GameObject root)
    {
        var Btn = root.GetComponent<Button>();

        Btn.onClick.AddListener(() => { onBtnClick(); });
    }

    void onBtnClick()
    {
        MyLog.log.Debug("显示异常按钮点击！");
        // canClick comes from the base class; a refused click stops after the debug log.
        if (!canClick()) return;

        var msg = new ToggleShowIssuePointMessage(this, true);
        MessageManager.getInstance().Publish(msg);
    }

    protected override void OnClose(UnityEngine.GameObject root)
    {
    }
}
