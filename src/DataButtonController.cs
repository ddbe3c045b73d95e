/*
 * Main-screen button for health data. The root Button's click logs and calls ToHealthData, which
 * returns early when canClick is false and otherwise calls ToPrimaryAPI.ToHealthData with an empty
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "ButtonData";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/ButtonData";
    }
    /// <summary>
    /// 点击方法
    /// </summary>
    private void onBtnClick()
    {
        MyLog.log.Debug("数据按钮点击！");
        ToHealthData();
    }
    /// <summary>
    /// 跳转方法，跳转健康数据
    /// </summary>
    /// <returns></returns>
    public void ToHealthData()
    {
        // Because this method is public, other code can trigger the same gated navigation without
        // a click.
        if (!canClick())
        {
            return;
        }
        ToPrimaryAPI.ToHealthData("");
    }

    protected override void registEvent(GameObject root)
    {
        root.GetComponent<Button>().onClick.AddListener(() =>
        {
            onBtnClick();
        });
    }

    protected override void OnShow(GameObject root)
    {
    }

    protected override void OnClose(GameObject root)
    {
    }
}
