/*
 * Drives a two-slider blood sugar bar: CurValSlider shows the set value and MoveHandleSlider is a
 * handle the user drags. Both sliders sit on a piecewise-linear scale defined by parallel
 * breakpoint arrays. remapPercent turns a sugar value into a slider position, and remapVal turns a
 * handle position back into a value that goes to a DangerIconStatUpdater. After the handle is
 * released, doUpdate, which uses Time.deltaTime and so is meant to run every frame, eases the
 * handle back toward the current value and reports again when it gets there.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.U2D;

public class HighSugerValueBarController : UI2DBase
{
    protected override string getName()
    {
        return "HighSugerBarPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/HighSugerBarPanel";
    }

    protected override string getUIParent()
    {
        return "HighSuger_UILayer2";
    }

    

    protected override void OnClose(GameObject root)
    {
        
    }

    private Slider CurValSlider;
    /// <summary>
    /// Bar-length breakpoints. setSugerVal divides by the last one, 298.2, to get a 0..1 slider
    /// position.
    /// </summary>
    private float[] areaSizeDef = new float[]{ 0, 53.9f, 160, 203.3f, 298.2f};
    /// <summary>
    /// Sugar values at each breakpoint, paired index by index with areaSizeDef and areaPercentDef.
    /// </summary>
    private float[] areaValDef = new float[] { 0, 3.8f, 6.1f, 6.9f,30 };
    /// <summary>
    /// Breakpoints as fractions of 298.2. The last is 1.01, so a slider value of 1 falls inside the
    /// final segment and maps to about 29.3 instead of hitting the above-range branch.
    /// </summary>
    private float[] areaPercentDef = new float[] { 0, 53.9f / 298.2f, 160 / 298.2f, 203.3f / 298.2f,1.01f };
    private float total = 299;
    private Slider MoveHandleSlider;
    /// <summary>
    /// Each frame closes the remaining gap by this factor times Time.deltaTime.
    /// </summary>
    private float sliderLerpSpeed =3.5f;
    private bool isNeedAnimateHandle = false;
    protected override void OnShow(GameObject root)
    {
        CurValSlider=GameObject.Find("CurSugerValSlider").GetComponent<Slider>();
        MoveHandleSlider = GameObject.Find("MoveSugerValSlider").GetComponent<Slider>();

        MoveHandleSlider.onValueChanged.AddListener(OnSliderChange);
    }

    /// <summary>
    /// Only events for MoveHandleSlider matter. A release starts the ease-back and a press stops
    /// it, so doUpdate does not move the handle while it is held.
    /// </summary>
    public void OnControlHandleEvent(GameObject target, bool isreleased)
    {
        if (target==MoveHandleSlider.gameObject)
        {
            if (isreleased)
            {
                
                isNeedAnimateHandle = true;
            }
            else
            {
                isNeedAnimateHandle = false;
            }
        }
    }

    public void doUpdate()
    {
        if (isNeedAnimateHandle)
        {
            MoveHandleSlider.value += (CurValSlider.value - MoveHandleSlider.value) * sliderLerpSpeed * Time.deltaTime;
            // The easing approaches the target without landing on it exactly, so it stops within
            // 0.001 and reports the current value so the icon state matches the bar.
            if (Math.Abs(CurValSlider.value - MoveHandleSlider.value)<0.001f)
            {
                isNeedAnimateHandle = false;
                    OnSliderChange(CurValSlider.value);
            }
        }
    }

    private DangerIconStatUpdater updater;
    /// <summary>
    /// Every handle value change, including those made by doUpdate and setSugerVal, ends up here;
    /// the updater is created on first use and reused.
    /// </summary>
    private void OnSliderChange(float val)
    {
        float sugerVal = HighSugerValueBarController.remapVal(areaPercentDef, areaValDef, val);
        if (updater==null)
        {
            updater = new DangerIconStatUpdater();
        }
        updater.setIconStat(sugerVal);
    }

    protected override void registEvent(GameObject root)
    {
        
    }

    public void setSugerVal(float val)
    {
        MyLog.log.DebugFormat("设定当前血糖值={0}", val);
        // Example: 6.1 lies at the end of the second segment, so both sliders go to 160/298.2 ≈
        // 0.537.
        float curpercent = HighSugerValueBarController.remapPercent(areaValDef, areaSizeDef, val);
        CurValSlider.value = curpercent;
        MoveHandleSlider.value = curpercent;
    }

    /// <summary>
    /// Maps refval onto tomap as a 0..1 fraction of tomap's last entry, interpolating linearly
    /// inside the first srcmap segment that contains it. Arrays of unequal length log an error and
    /// give -1. Values below the first breakpoint give 0 and values above the last give 1.
    /// </summary>
    public static float remapPercent(float[] srcmap,float[] tomap,float refval)
    {
        if (srcmap.Length != tomap.Length)
        {
            MyLog.log.ErrorFormat("映射区间数量不匹配！{0},{1}", srcmap.Length, tomap.Length);
            return -1.0f;
        }

        if (refval<srcmap[0])
        {
            return 0f;
        }

        if (refval > srcmap[srcmap.Length-1])
        {
            return 1f;
        }

        float overalval = tomap[tomap.Length - 1];

        int index = 0;
        float valpercent = 0;
        // A value on a shared breakpoint takes the lower segment at 100%, which gives the same
        // result as the upper segment at 0%.
        for (int i = 0; i < srcmap.Length-1; i++)
        {
            if (refval>=srcmap[i]&&refval<=srcmap[i+1])
            {
                index = i;
                valpercent = (refval - srcmap[i]) / (srcmap[i+1] - srcmap[i]);
                break;
            }
        }

        float startpoint = tomap[index]/overalval;
        float offset = (tomap[index + 1] - tomap[index])/overalval*valpercent;
        return startpoint + offset;
    }

    /// <summary>
    /// Uses the same search as remapPercent but returns the interpolated tomap value itself instead
    /// of a fraction; below-range and above-range inputs return the constants 0 and 1.
    /// </summary>
    public static float remapVal(float[] srcmap, float[] tomap, float refval)
    {
        if (srcmap.Length != tomap.Length)
        {
            MyLog.log.ErrorFormat("映射区间数量不匹配！{0},{1}",srcmap.Length,tomap.Length);
            return -1.0f;
        }

        if (refval < srcmap[0])
        {
            return 0f;
        }

        if (refval > srcmap[srcmap.Length - 1])
        {
            return 1f;
        }

        float overalval = tomap[tomap.Length - 1];

        int index = 0;
        float valpercent = 0;
        for (int i = 0; i < srcmap.Length - 1; i++)
        {
            if (refval >= srcmap[i] && refval <= srcmap[i + 1])
            {
                index = i;
                valpercent = (refval - srcmap[i]) / (srcmap[i + 1] - srcmap[i]);
                break;
            }
        }

        float startpoint = tomap[index];
        float offset = (tomap[index + 1] - tomap[index]) * valpercent;
        return startpoint + offset;
    }
}
