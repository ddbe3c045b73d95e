/*
 * Second-layer panel telling the user that a named system has no anomalies. Callers set systemName
 * before show. OnShow finds the controls, loads the icon named systemName plus "B" from the sprite
 * atlas and fills in the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemNormalPanelController : UI2DBase_Layer2
{
    private Image Icon;

    private Text message;

    public string systemName;

    protected override string getName()
    {
        return "SystemNormalPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/SystemNormal";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        MyLog.log.DebugFormat("当前系统没有异常{0}", systemName);
        Icon = SearchObject.FindChild(this.rootNode.transform, "title").GetComponent<Image>();
        message = SearchObject.FindChild(this.rootNode.transform, "StatusText").GetComponent<Text>();
        // e.g. systemName 其他 requests the sprite 其他B.
        var systemIconEnabled = SpriteAtlasTools.getSystemIcon(systemName + "B");

        Icon.sprite = systemIconEnabled;
        message.text = "您的" + systemName + "没有异常，请继续保持！";
    }

    protected override void registEvent(GameObject root)
    {
    }
}
