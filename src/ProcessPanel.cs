/*
 * Combines per-item progress into one value and shows it on a scrollbar panel with a title.
 * ProgressCaculator weights each keyed item equally, by the count passed to init.
 * ProgressPanelController eases its bar toward the value set by updateProgress on every Update,
 * and closes once the bar passes 0.97.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 进度计算器，逐项计算项目的进度，然后再累加
/// </summary>
public class ProgressCaculator
{
    int totalcnt = 0;

    //列出已项加载的项目，及对应比例
    Dictionary<String, float> progressBuffer = new Dictionary<string, float>();

    public ProgressCaculator(int count)
    {
        init(count);
    }

    public void init(int count)
    {
        totalcnt = count;
        progressBuffer.Clear();
    }


    /// <summary>
    /// Clears the reported values but keeps the count.
    /// </summary>
    public void init()
    {
        progressBuffer.Clear();
    }

    /// <summary>
    /// A repeated key overwrites its value, so each item counts once however often it is reported.
    /// </summary>
    public void setProgress(String key, float val)
    {
        if (progressBuffer.ContainsKey(key))
        {
            progressBuffer[key] = val;

        }
        else
        {
            progressBuffer.Add(key, val);
        }



    }

    /// <summary>
    /// Sums each value divided by totalcnt, so items not yet reported count as 0. Example: count 4
    /// with items at 1, 1 and 0.5 gives 0.625. A total within 0.001 of 1 snaps to 1. With count 0,
    /// any reported item makes the result non-finite.
    /// </summary>
    public float getTotalProgress()
    {
        float totalprogress = 0;
        foreach (var key in progressBuffer.Keys)
        {

            var pc = progressBuffer[key];

            totalprogress = totalprogress + pc * (1.0f / totalcnt);



        }
        if (Mathf.Abs(1f - totalprogress) < 0.001f) totalprogress = 1f;
        return totalprogress;

    }

    public override string ToString()
    {

        StringBuilder sb = new StringBuilder();

        sb.Append("进度条的内部状态：");



        foreach (var key in progressBuffer.Keys)
        {

            var pc = progressBuffer[key];
            sb.Append(" [").Append(key).Append(":").Append(pc).Append("]");

        }
        return sb.ToString();
    }
}
public class ProgressPanelController : UI2DBase
{



    Scrollbar scrollbar;

    float targetSize;


    /// <summary>
    /// The constructor always overwrites this, with 1.5 when no speed is passed.
    /// </summary>
    float lerpspeed = 2f;

    string UIParent = "";


     Text title;
    Material uimat;
    float blurweight = 4.5f;

    public ProgressPanelController(string parent, float speed = 1.5f)
    {
        UIParent = parent;
        lerpspeed = speed;

    }



    protected override string getUIParent()
    {
        return UIParent;
    }

    protected override string getName()
    {
        return "ProgressPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/ProgressPanel";
    }
    /// <summary>
    /// title is found in OnShow, so calling this before the panel is shown throws.
    /// </summary>
    public void setShowText(string txt) {
        title.text = txt;
    }

    protected override void OnShow(GameObject root)
    {


        scrollbar = SearchObject.FindChild(root.transform, "Scrollbar").GetComponent<Scrollbar>();
        scrollbar.size = 0;
        targetSize = 0;
        title =  SearchObject.FindChild(root.transform, "LoadingTitle").GetComponent<Text>();
    }


    protected override void registEvent(GameObject root)
    {

    }

    public void Update() {

        if (scrollbar == null) return;

        // Covers deltaTime * lerpspeed of the remaining gap each frame, so the bar approaches the
        // target without reaching it. A target below 0.97 never closes the panel.
        scrollbar.size = scrollbar.size  + (targetSize - scrollbar.size)  * Time.deltaTime * lerpspeed ;
        checkNeedClose(scrollbar.size);



    }
    private void checkNeedClose(float  curPercent)
    {
        if (curPercent > 0.97f)
        {
            close();
        }


    }

    public void updateProgress(float progress)
    {

        targetSize = progress;

    }




    protected override void OnClose(GameObject root)
    {

    }
}
