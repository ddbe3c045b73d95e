/*
 * Bridges Unity to native host code on both mobile platforms. Each Call_IOS_ method logs its
 * argument and forwards it to a same-named native function bound with DllImport("__Internal"),
 * which resolves against code linked into the app binary, as iOS plugins are. Call_Android instead
 * takes a Java method name and invokes it by reflection on the current Unity activity. Its callers
 * choose the method name at run time rather than it being declared here.
 */
using UnityEngine;
public static class PlatformManager  
{
    #region 引用外部函数
    /// <summary>
    /// Every import takes a single string except NotifyProgressPercent. The bodies come from the
    /// native build, and nothing here checks the platform before calling them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void SendMessage(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void ShowFullBodyPedia(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void SendMessageZhongYi(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void SendJsonAddr(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void SendJsonAddrZhongYi(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void CallDetail(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void Awake(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnSceneFinish(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void AddReport(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnIndividualSceneFinish(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnHealthDataClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnHealthAnalysisClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnBodySysBackClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnVirusClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnActivityClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnIconClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void ShowTopBarTitle(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void ShowIndividualTopBarTitle(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void SendAdaData(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnDguidClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnDguidBodyClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void ShowManBingGuanLi(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void ShowBuyServicePage(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnBodyPediaClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnDiseasePediaClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void OnCheckPediaClick(string args);
    [System.Runtime.InteropServices.DllImport("__Internal")] private static extern void NotifyProgressPercent(int args, string desc);
    #endregion

    /// <summary>
    /// Looks up the static currentActivity of Unity's UnityPlayer Java class and calls the named
    /// method on it with args; both Java references are released when the using blocks end. The
    /// name, argument count and argument types must match a public method on that activity, e.g.
    /// ("NotifyProgressPercent", 50, "x") needs a method taking an int and a String.
    /// </summary>
    public static void Call_Android(string func, params object[] args)
    {
        using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            activity.Call(func, args);
    }
    #region 云+头部native
    /// <summary>
    /// Each iOS wrapper has this shape: log the argument with an "ios:" prefix, then call the
    /// native function of the same name.
    /// </summary>
    public static void Call_IOS_SendMessage(string args)
    {
        MyLog.log.Debug("ios:" + args);
        SendMessage(args);
    }

    #endregion


    #region 云+页面跳转 (人体百科，首页，我的，视频会议等通用)
    /// <summary>
    /// Forwards the string unchanged; nothing here builds or checks its format, so it must already
    /// be what the native function expects.
    /// </summary>
    public static void Call_IOS_ShowFullBodyPedia(string args)
    {
        MyLog.log.Debug("ios:" + args);
        ShowFullBodyPedia(args);
    }

    #endregion

    #region 页面跳转（人体器官后台UI显示）
    public static void Call_IOS_SendMessageZhongYi(string args)
    {
        MyLog.log.Debug("ios:" + args);
        SendMessageZhongYi(args);
    }
    #endregion

    /// <summary>
    /// Sits outside any region but follows the same pattern: log, then forward the string
    /// unchanged.
    /// </summary>
    public static void Call_IOS_SendJsonAddr(string args)
    {
        MyLog.log.Debug("ios:" + args);
        SendJsonAddr(args);
    }

    #region 百科数据的json目录
    public static void Call_IOS_SendJsonAddrZhongYi(string args)
    {
        MyLog.log.Debug("ios:" + args);
        SendJsonAddrZhongYi(args);
    }
    #endregion

    public static void Call_IOS_CallDetail(string args)
    {
        MyLog.log.Debug("ios:" + args);
        CallDetail(args);
    }

    #region 通知原生加载完成OnSceneFinish
    /// <summary>
    /// Awake here is the imported native function, not a Unity message, since PlatformManager is a
    /// static class and not a component; it and OnSceneFinish are the two load-completion
    /// notifications.
    /// </summary>
    public static void Call_IOS_Awake(string args)
    {
        MyLog.log.Debug("ios:" + args);
        Awake(args);
    }
    public static void Call_IOS_OnSceneFinish(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnSceneFinish(args);
    }
    #endregion

    #region 上报
    public static void Call_IOS_AddReport(string args)
    {
        MyLog.log.Debug("ios:" + args);
        AddReport(args);
    }
    #endregion

    /*首页专区*/
    public static void Call_IOS_OnIndividualSceneFinish(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnIndividualSceneFinish(args);
    }

    public static void Call_IOS_OnHealthDataClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnHealthDataClick(args);
    }

    public static void Call_IOS_OnHealthAnalysisClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnHealthAnalysisClick(args);
    }


    public static void Call_IOS_OnBodySysBackClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnBodySysBackClick(args);
    }

    public static void Call_IOS_OnVirusClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnVirusClick(args);
    }

    public static void Call_IOS_OnActivityClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnActivityClick(args);
    }

    public static void Call_IOS_OnIconClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnIconClick(args);
    }

    /// <summary>
    /// ShowTopBarTitle and ShowIndividualTopBarTitle are separate native entry points, and the
    /// caller picks which one receives the title string.
    /// </summary>
    public static void Call_IOS_ShowTopBarTitle(string args)
    {
        MyLog.log.Debug("ios:" + args);
        ShowTopBarTitle(args);
    }

    public static void Call_IOS_ShowIndividualTopBarTitle(string args)
    {
        MyLog.log.Debug("ios:" + args);
        ShowIndividualTopBarTitle(args);
    }

    public static void Call_IOS_SendAdaData(string args)
    {
        MyLog.log.Debug("ios:" + args);
        SendAdaData(args);
    }

    /// <summary>
    /// The odd names are the native symbol names and must match them exactly, because DllImport
    /// binds by name.
    /// </summary>
    public static void Call_IOS_OnDguidClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnDguidClick(args);
    }

    public static void Call_IOS_OnDguidBodyClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnDguidBodyClick(args);
    }

    public static void Call_IOS_ShowManBingGuanLi(string args)
    {
        MyLog.log.Debug("ios:" + args);
        ShowManBingGuanLi(args);
    }

    public static void Call_IOS_ShowBuyServicePage(string args)
    {
        MyLog.log.Debug("ios:" + args);
        ShowBuyServicePage(args);
    }

    public static void Call_IOS_OnBodyPediaClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnBodyPediaClick(args);
    }

    public static void Call_IOS_OnDiseasePediaClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnDiseasePediaClick(args);
    }

    public static void Call_IOS_OnCheckPediaClick(string args)
    {
        MyLog.log.Debug("ios:" + args);
        OnCheckPediaClick(args);
    }

    /// <summary>
    /// The only wrapper with two parameters and no log line; the int and the string go to the
    /// native function unchanged.
    /// </summary>
    public static void Call_IOS_NotifyProgressPercent(int args, string desc)
    {
        NotifyProgressPercent(args, desc);
    }
}
