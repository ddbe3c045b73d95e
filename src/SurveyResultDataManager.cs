/*
 * Fetches a survey result over HTTP, parses the JSON "data" member into SurveyPoints, stores it
 * and publishes SurveyResultGetEndMessage. getSurveyPoints returns null until one parse has
 * succeeded. setFakeInfo sends a given JSON string down the same parse path without any request.
 */
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using LitJson;

public class SurveyPoints
{
    /// <summary>
    /// Property names must match the keys of the response's data object, since LitJson maps them by
    /// name.
    /// </summary>
    public double D001 { get; set; }
    public double D002 { get; set; }
    public double D003 { get; set; }
    public double D004 { get; set; }
    public double D005 { get; set; }
    public double total { get; set; }
}


public class SurveyResultDataManager : MonoBehaviour, ISurveyResultDataManager, IDisposable
{
    private SurveyPoints surveydata;

    public SurveyPoints getSurveyPoints()
    {
        return surveydata;
    }

    void Start()
    {
    }

    public void webGetSurveyResult()
    {
        string url = PropertiesManager.Instance.getSurveyResultUrl();
        // Runs as a coroutine on this MonoBehaviour, so it stops if the object is destroyed or its
        // GameObject is deactivated.
        StartCoroutine(WebRequestTools.HttpGet(url,(s)=> {
            MyLog.log.DebugFormat("获取体检报告解读结果={0}", s);
            OnGetSurveyDataSuccess(s);
        },(s)=> {
            MyLog.log.ErrorFormat("获取体检报告解读结果 {0}", s);
            ToastWindowController.Show("105", 5.0f);
        }));
    }

    private void OnGetSurveyDataSuccess(string s)
    {
        JsonData json = LitJson.JsonMapper.ToObject(s);
        // A response with no data member, or a null one, shows the same toast as a failed request
        // and keeps any earlier surveydata.
        if (!json.ContainsKey("data") || json["data"] == null)
        {
            ToastWindowController.Show("105", 5.0f);
            return;
        }
        string datastr = json["data"].ToJson();
        MyLog.log.DebugFormat("体检报告结果json数据{0}", datastr);
        surveydata = LitJson.JsonMapper.ToObject<SurveyPoints>(datastr);
        MyLog.log.DebugFormat("体检报告解读结果解析完毕：{0}", surveydata.ToString());
        MessageManager.getInstance().Publish(new SurveyResultGetEndMessage(this));
    }

    public void Dispose()
    {
        // Destroys the whole GameObject, not only this component.
        GameObject.Destroy(this.gameObject);
    }

    public void setFakeInfo(string s)
    {
        OnGetSurveyDataSuccess(s);
    }
}
