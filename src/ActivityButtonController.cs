/*
 * Shows a main-screen activity button only inside a fixed time window. OnShow runs TimeCount to
 * set visibility from the local clock, and the click listener from registEvent calls
 * ToPrimaryAPI.ToActivity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActivityButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "ActivityButton";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/ActivityButton";
    }

    protected override void OnClose(GameObject root)
    {

    }

    protected override void OnShow(GameObject root)
    {   
        TimeCount();
    }

    protected override void registEvent(GameObject root)
    {
        root.GetComponent<Button>().onClick.AddListener(() =>
        {
            MyLog.log.Debug("活动按钮点击！");
            ToPrimaryAPI.ToActivity();
        });
    }

    private void TimeCount()
    {
        rootNode.SetActive(false);
        DateTime Start = DateTime.Parse("2020-6-19 09:50:00");
        DateTime End = DateTime.Parse("2020-6-22 00:00:00");
        DateTime Now = DateTime.Now;
        TimeSpan EndTS = End.Subtract(Now);
        TimeSpan StartTS = Now.Subtract(Start);
        double TimeOver = EndTS.TotalSeconds;
        double TimeStart = StartTS.TotalSeconds;
        MyLog.log.Debug("距离活动结束还有：" + TimeOver);
        MyLog.log.Debug("距离活动开始还有：" + TimeStart);
        // Shown once now is past the start (positive elapsed seconds). The end check runs last and
        // wins: past the end EndTS is negative and the root is hidden again, so the button stays
        // hidden before the start and after the end.
        if (TimeStart > 0 ) { rootNode.SetActive(true); }
        if (TimeOver < 0) { rootNode.SetActive(false); }

    }
}
