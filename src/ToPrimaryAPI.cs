/*
 * Sends requests from Unity to the Android host app. Each static method logs what it does and
 * calls PlatformManager.Call_Android with a Java method name on the current activity. Every method
 * except NotifyProgressPercent passes one string. Multi-field data is joined with ':' into that
 * string, and hide requests reuse the show method with an empty string. NotifyProgressPercent
 * passes an int and a string as two separate arguments.
 */
using UnityEngine;

/// <summary>
/// to api: 原生和要调用的接口
/// 如果安卓端接口名称有所变化，需相应变化Call_Android()内的调用名称、如果接口须加参数，此处也加参数
/// </summary>
public class ToPrimaryAPI
{
    //调用原生ui界面显示
    public static void SendPediaInfo(string name, string Cname, string Ename, string introduce)
    {
        MyLog.log.DebugFormat("调用原生UI显示百科信息(SendPediaInfo)：{0},{1},{2},{3}", name, Cname, Ename, introduce);
        // The fields are joined in order with ':' and no escaping: name "a", Cname "b", Ename "c"
        // and introduce "d" arrive as the single argument "a:b:c:d". A ':' inside a field
        // therefore cannot be told apart from a separator.
        PlatformManager.Call_Android("SendMessage", name + ":" + Cname + ":" + Ename + ":" + introduce);
    }

    //调用原生ui界面隐藏
    public static void HidePediaInfo()
    {
        MyLog.log.DebugFormat("通知原生隐藏UI百科信息(SendPediaInfo)");
        // Hiding uses the same SendMessage method as showing, with an empty payload.
        PlatformManager.Call_Android("SendMessage", "");
    }

    public static void WriteJson(string JsonPath)
    {
        MyLog.log.DebugFormat("通知移动端json文件目录(WriteJson)：{0}", JsonPath);
        // SendJsonAddr receives the path string exactly as given.
        PlatformManager.Call_Android("SendJsonAddr", JsonPath);
    }

    public static void InformSceneLoadFinish(string sceneCode)
    {
        MyLog.log.DebugFormat("通知原生加载完成(InformSceneLoadFinish):" + sceneCode);
        PlatformManager.Call_Android("OnSceneFinish", sceneCode);
    }


    #region 中医部分
    /// <summary>
    /// 人体器官交互
    /// </summary>
    /// <param name="iso_code"></param>
    /// <param name="noun_name"></param>
    public static void SendZhongYiPediaInfo(string iso_code , string noun_name,string sm_ch_name, string position,string cure ,string handle )
    {
        MyLog.log.DebugFormat("调用原生UI显示中医百科信息(SendZhongYiPediaInfo)：{0},{1},{2},{3},{4},{5}", iso_code, noun_name, sm_ch_name, position, cure, handle);
        // Six fields are joined with ':' in parameter order, iso_code first and handle last.
        PlatformManager.Call_Android("SendMessageZhongYi", 
                iso_code + ":" + noun_name + ":"+ sm_ch_name +":" + position +":" + cure +":" + handle);
    }

    /// <summary>
    /// 人体器官交互
    /// </summary>
    public static void HideZhongYiPediaInfo()
    {
        MyLog.log.DebugFormat("隐藏中医百科显示(SendZhongYiPediaInfo)：");
        // Sends an empty payload on SendMessageZhongYi, mirroring HidePediaInfo.
        PlatformManager.Call_Android("SendMessageZhongYi","");
    }


    public static void WriteJsonZhongYi(string JsonPath)
    {
        MyLog.log.DebugFormat("通知移动端json文件目录(WriteJson)：{0}", JsonPath);
        PlatformManager.Call_Android("SendJsonAddrZhongYi", JsonPath);
    }
    #endregion

    /// <summary>
    /// 返回首页
    /// </summary>
    public static void ToHealthAnalysis()
    {
        MyLog.log.DebugFormat("显示首页分析页面");
        PlatformManager.Call_Android("OnHealthAnalysisClick", "");
    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public static void ToBodyPedia()
    {
        MyLog.log.DebugFormat("显示首页人体百科页面");
        PlatformManager.Call_Android("OnBodyPediaClick", "");
    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public static void ToDiseasePedia()
    {
        MyLog.log.DebugFormat("显示首页疾病百科页面");
        PlatformManager.Call_Android("OnDiseasePediaClick", "");
    }
    /// <summary>
    /// 返回首页
    /// </summary>
    public static void ToCheckPedia()
    {
        MyLog.log.DebugFormat("显示首页检验检查百科页面");
        PlatformManager.Call_Android("OnCheckPediaClick", "");
    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public static void ToHealthData(string index="")
    {
        MyLog.log.DebugFormat("显示首页数据页面");
        // index defaults to an empty string, so callers that omit it send "" to the Java method.
        PlatformManager.Call_Android("OnHealthDataClick", index);
    }

    /// <summary>
    /// 显示首页健康评估
    /// </summary>
    public static void ToHealthEstimate(string index)
    {
        MyLog.log.DebugFormat("显示首页健康评估");
        // This string alone selects the Java method, which must be a public method on the activity
        // taking one String parameter.
        PlatformManager.Call_Android("OnHealthEstimateClick", index); 
    }

    /// <summary>
    /// 显示首页健康服务
    /// </summary>
    public static void ToHealthService(string index)
    {
        MyLog.log.DebugFormat("显示首页健康服务");
        PlatformManager.Call_Android("OnHealthServiceClick",index); 
    }

    /// <summary>
    /// 显示首页健康发现
    /// </summary>
    public static void ToHealthDiscover(string index)
    {
        MyLog.log.DebugFormat("显示首页健康发现");
        PlatformManager.Call_Android("OnHealthDiscoverClick",index);
    }

    /// <summary>
    /// 关闭app
    /// </summary>
    public static void ToExitLSD()
    {
        MyLog.log.DebugFormat("退出首页");
        // Only asks the host to handle the exit button; the Unity side does nothing else here.
        PlatformManager.Call_Android("OnExitBtnClick", "");
    }

    public static void ToVirus()
    {
        MyLog.log.DebugFormat("进入疫情页面");
        // The trailing Debug line logs a fixed marker after the call returns, so it is reached
        // only if Call_Android did not throw.
        PlatformManager.Call_Android("OnVirusClick", "");
        MyLog.log.Debug("这里是安卓设备");
    } 

    public static void ToActivity()
    {
        MyLog.log.DebugFormat("进入活动页面");
        PlatformManager.Call_Android("OnActivityClick", "");
        MyLog.log.Debug("这里是安卓设备");
    }

    /// <summary>
    /// 调用原生接口，显示详情按钮
    /// </summary>
    public static void OnDetailButtonClick(string icd, string type)
    {
        MyLog.log.DebugFormat("点击了详情按钮" + icd + "/" + type);
        // icd and type are sent as one "icd:type" string, e.g. "X1" and "2" give "X1:2".
        PlatformManager.Call_Android("CallDetail", icd + ":" + type);
        MyLog.log.Debug("这里是安卓设备");
    }

    public static void OnIconClick()
    {
        MyLog.log.DebugFormat("进入切换家人页面");
        PlatformManager.Call_Android("OnIconClick", "");
        MyLog.log.Debug("这里是安卓设备");
    }


    public static void OnMyselfClick()
    {
        MyLog.log.DebugFormat("进入我的页面");
        PlatformManager.Call_Android("OnMyselfBtnClick", "");
        MyLog.log.Debug("这里是安卓设备");
    }

    /// <summary>
    /// 首页加载完毕！通知原生可以释放按钮控制！
    /// </summary>
    public static void OnIndividualSceneFinish()
    {
        MyLog.log.DebugFormat("首页加载完毕！通知原生可以释放按钮控制！OnIndividualSceneFinish");
        // The payload is empty; the method name alone carries the notification.
        PlatformManager.Call_Android("OnIndividualSceneFinish", "");
        MyLog.log.Debug("这里是安卓设备OnIndividualSceneFinish");
    }

    /// <summary>
    /// 修改topbar title
    /// </summary>
    /// <param name="title"></param>
    public static void ShowIndividualTopBarTitle(string title)
    {
        MyLog.log.DebugFormat("ShowIndividualTopBarTitle，修改topbar内容{0}", title);
        PlatformManager.Call_Android("ShowIndividualTopBarTitle", title);
        MyLog.log.Debug("这里是安卓设备");
    }

    public static void NotifyProgressPercent(int percent, string desc)
    {
        // Two arguments, an int then a string, so the Java method must take them in that order;
        // unlike every other method here, nothing is logged.
        PlatformManager.Call_Android("NotifyProgressPercent", percent, desc);
    }

    /// <summary>
    /// 修改topbar title
    /// </summary>
    /// <param name="title"></param>
    public static void ShowTopBarTitle(string title)
    {
        MyLog.log.DebugFormat("调用原生showTopBarTitle，修改topbar内容{0}", title);
        // Same pattern as ShowIndividualTopBarTitle but a different Java method, so the two titles
        // are routed separately.
        PlatformManager.Call_Android("ShowTopBarTitle", title);
        MyLog.log.Debug("这里是安卓设备");
    }

    /// <summary>
    /// 发送ada搜索条件
    /// </summary>
    /// <param name="data"></param>
    public static void SendAdaData(string data)
    {
        MyLog.log.DebugFormat("调用原生SendAdaData，发送ada搜索条件" + data);
        // The data string is passed through unchanged; the caller decides the format of the search
        // conditions.
        PlatformManager.Call_Android("SendAdaData", data);
        MyLog.log.Debug("这里是安卓设备");
    }

    /*AR接口 */
    public static void OnDguidClick(string data)
    {
        MyLog.log.DebugFormat("OnDguidClick，通知原生跳转哪疼点哪页面" + data);
        // data goes out unchanged under OnDguidClick, the same name as the iOS import.
        PlatformManager.Call_Android("OnDguidClick", data);
        MyLog.log.Debug("这里是安卓设备");
    }

    public static void OnVideoAskClick(string data)
    {
        MyLog.log.DebugFormat("OnVideoAskClick，通知原生跳转视频问诊页面" + data);
        PlatformManager.Call_Android("OnVideoAskClick", data);
        MyLog.log.Debug("这里是安卓设备");
    }

    public static void ShowFullBodyPedia(string data)
    {
        MyLog.log.DebugFormat("ShowFullBodyPedia，通知原生跳转名词详情页面:" + data);
        // Uses the same method name as the iOS ShowFullBodyPedia import in PlatformManager.
        PlatformManager.Call_Android("ShowFullBodyPedia", data);
        MyLog.log.Debug("这里是安卓设备");
    }

    public static void OnDguidBodyClick(string data)
    {
        MyLog.log.DebugFormat("OnDguidBodyClick，通知原生哪疼点哪人体点击事件，跳转到疾病 ui 界面" + data);
        PlatformManager.Call_Android("OnDguidBodyClick", data);
        MyLog.log.Debug("这里是安卓设备");
    }
	
    /// <summary>
    /// 点击健康档案的一些按钮，进入慢病管理ui界面
    /// </summary>
    public static void ShowManBingGuanLi()
    {
        MyLog.log.DebugFormat("调用原生ShowManBingGuanLi");
        // Empty payload; the method name alone selects the page.
        PlatformManager.Call_Android("ShowManBingGuanLi", "");
        MyLog.log.Debug("这里是安卓设备");
    }
    
    public static void ShowBuyServicePage()
    {
        MyLog.log.DebugFormat("调用原生ShowBuyServicePage");
        // Same as ShowManBingGuanLi: empty payload, with the page chosen by the method name.
        PlatformManager.Call_Android("ShowBuyServicePage", "");
        MyLog.log.Debug("这里是安卓设备");
    }
}
