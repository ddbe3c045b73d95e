/*
 * Fetches atlas detail JSON from a web API for one or two atlas codes, parses each reply into an
 * AtlasInfo and keeps the results in a list that the bundle managers read. The first reply also
 * publishes a camera move built from the first entry. After the last requested reply,
 * AtlasDataReadCompleteMessage is published, which moves the flow on to the download stage. Any
 * request error publishes WebRequestDataErrorMessage instead. anyliseResult is the static parser
 * for one reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Loxodon.Framework.Messaging;
using LitJson;

public class AtlasDataManager : MonoBehaviour, IAtlasDataManager, IDisposable
{
    /// <summary>
    /// getAtlasInfoDatas hands out this same list, so callers see it change when it is cleared and
    /// refilled.
    /// </summary>
    private List<AtlasInfo> m_AtlasInfoDatas = new List<AtlasInfo>();

    //! 获取结果数据集
    public List<AtlasInfo> getAtlasInfoDatas() {
        return this.m_AtlasInfoDatas;
    }

    /*
     *
     * 创建唯一的实例(单例模式)
     *
     */
    public static AtlasDataManager create(GameObject node = null)
    {
        // Without a node, each call makes a new GameObject, so getting the same instance back
        // depends on callers passing the same node.
        if (node == null)
        {
            node = new GameObject("AtlasDataManager");
        }

        if (node.GetComponent<AtlasDataManager>() == null)
        {
            return node.AddComponent<AtlasDataManager>();
        }
        else
        {
            return node.GetComponent<AtlasDataManager>();
        }
    }
    
    //! 初始化
    public void init() {

    }

    //! 获取百科平台字符串
    public static string getPediaPlatform() {
        // This fixed value is passed as the platform argument into the request query.
        return "android";
    }

    /*
    *
    * 获取所有名词列表
    * atlascode:名词集合列表
    * appversion: 百科App可用的版本
    *
    */
    public void loadAtlasData(string[] atlascode, string appversion)
    {
        MyLog.log.DebugFormat("开始获取名词数据{0},{1}", atlascode, appversion);
        // An earlier load still waiting for its replies is stopped, so they are not added to the
        // new list.
        StopAllCoroutines();
        // 清空结果集
        m_AtlasInfoDatas.Clear();
        
        // 从API获取数据
        // 一个名词一个名词的获取并解析
        this.WebGetAtlasData(atlascode, appversion, getPediaPlatform());
    }

    /*
     *
     * 从WebAPI获取名词数据
     *
     */
    private void WebGetAtlasData(string[] atlascode, string appversion, string platform)
    {
        // The parameter template gets the atlas code, the app version and the platform as {0}, {1}
        // and {2}.
        string urlbase = PropertiesManager.Instance.getAtlasDetailUrl();
        string param = PropertiesManager.Instance.getAtlasDetailParam();

        // Only the first two codes are ever requested, and the array must hold at least one code.
        string fullurl = urlbase + "?" + String.Format(param, atlascode[0], appversion, platform);
        StartCoroutine(WebRequestTools.HttpGet(fullurl, (s) =>
        {
            AtlasInfo res = anyliseResult(s);
            // The first reply is always added before the camera message, which reads index 0.
            this.m_AtlasInfoDatas.Add(res);  //! 添加结果集1

            //! 起始名词详细资料加载后，可以初始化位置
            MessageManager.getInstance().Publish<MoveCameraMessage>(new MoveCameraMessage(this, m_AtlasInfoDatas[0].centerPos, m_AtlasInfoDatas[0].firstDis, m_AtlasInfoDatas[0].minDis, m_AtlasInfoDatas[0].maxDis, Quaternion.Euler(m_AtlasInfoDatas[0].firstRotation), false, true));

            // The second request starts only after the first one succeeds, so the list order
            // follows the order of the codes.
            if (atlascode.Length > 1)
            {
                fullurl = urlbase + "?" + String.Format(param, atlascode[1], appversion, platform);
                StartCoroutine(WebRequestTools.HttpGet(fullurl, (s2) => 
                {
                    AtlasInfo res2 = anyliseResult(s2);
                    // The completion message waits for the second reply, so listeners see both
                    // entries.
                    this.m_AtlasInfoDatas.Add(res2);  //! 添加结果集2
                    
                    // 发送读取完成消息
                    MessageManager.getInstance().Publish(new AtlasDataReadCompleteMessage(this));
                }, (s2) =>
                {
                    // Error
                    MyLog.log.Error(s2);
                    // If the second request fails, the list keeps only the first entry, and the
                    // error message is published in place of completion.
                    MessageManager.getInstance().Publish<WebRequestDataErrorMessage>(new WebRequestDataErrorMessage(this));
                }));
            }
            else {
                // 发送读取完成消息
                MessageManager.getInstance().Publish(new AtlasDataReadCompleteMessage(this));
            }


        },(s)=> 
        {
            // Error
            MyLog.log.Error(s);
            MessageManager.getInstance().Publish<WebRequestDataErrorMessage>(new WebRequestDataErrorMessage(this));
        }));
    }

    //! 从jsData数据中转化为string，如果为null则返回空字符串
    private static string JsDataToString(JsonData data, string name) {

        // A missing optional field becomes an empty string with a warning, so parsing goes on.
        if (data == null)
        {
            MyLog.log.WarnFormat("json解析出错！该项不能为空(null),key={0}", name);
            return "";
        }
        else {
            return data.ToString();
        }      
    }

    // 解析结果
    public static AtlasInfo anyliseResult(string json)
    {

        // The atlas-level fields are read with ToString and parsed directly, without the null
        // fallback.
        JsonData root = JsonMapper.ToObject(json);
        JsonData tmp_ablist = root["data"]["atlasAbList"];
        JsonData tmp_modlist = root["data"]["atlasModelList"];

        AtlasInfo info = new AtlasInfo();

        info.atlasCode = root["data"]["atlasCode"].ToString();
        info.category = root["data"]["category"].ToString();
        info.centerPos = VectorTools.fromString(root["data"]["centerPos"].ToString());
        info.firstDis = ValueParser.parseFloat(root["data"]["firstDis"].ToString());
        info.firstRotation = VectorTools.fromString(root["data"]["firstRotation"].ToString());
        info.maxDis = ValueParser.parseFloat(root["data"]["maxDis"].ToString());
        info.minDis = ValueParser.parseFloat(root["data"]["minDis"].ToString());

        // The array has one slot per JSON entry, so repeated ab codes pass through here and are
        // filtered later in startLoad.
        AtlasABInfo[] ablist = new AtlasABInfo[tmp_ablist.Count];
        for (int i = 0; i < tmp_ablist.Count; i++)
        {
            AtlasABInfo abInfo = new AtlasABInfo();

            abInfo.abCode = JsDataToString(tmp_ablist[i]["abCode"],"abCode");
            abInfo.appVersion = tmp_ablist[i]["appVersion"].ToString();
            abInfo.category = JsDataToString(tmp_ablist[i]["category"], "category");
            abInfo.rootNodeName = JsDataToString(tmp_ablist[i]["rootNodeName"],"rootNodeName");
            abInfo.version = ValueParser.parseInt(tmp_ablist[i]["version"].ToString());
            abInfo.url = JsDataToString(tmp_ablist[i]["url"],"url");

            ablist[i] = abInfo;
        }
        info.ablist = ablist;

        Dictionary<String,AtlasModelInfo> modellist = new Dictionary<string, AtlasModelInfo>();
        for (int i = 0; i < tmp_modlist.Count; i++)
        {
            AtlasModelInfo modelInfo = new AtlasModelInfo();
            modelInfo.modelName = JsDataToString(tmp_modlist[i]["modelName"], "modelName");
            modelInfo.system = JsDataToString(tmp_modlist[i]["system"], "system");
            modelInfo.part = JsDataToString(tmp_modlist[i]["part"], "part");
            modelInfo.layer = ValueParser.parseInt(tmp_modlist[i]["layer"].ToString());
            modelInfo.isTransparent = ValueParser.parseBool(tmp_modlist[i]["isTransparent"].ToString());
            modelInfo.canOperate = ValueParser.parseBool(tmp_modlist[i]["canOperate"].ToString());

            // For a repeated model name, the first entry is kept.
            if (!modellist.ContainsKey(modelInfo.modelName))
            {
                modellist.Add(modelInfo.modelName, modelInfo);
            }
        }
        
        info.modellist = modellist;

        MyLog.log.DebugFormat("名词数据解析完毕！{0}", info.ToString());

        return info;
    }

    /*
        *
        * Dispose
        *
        */
    void IDisposable.Dispose()
    {
        this.m_AtlasInfoDatas.Clear();
        // After Dispose, getAtlasInfoDatas returns null.
        this.m_AtlasInfoDatas = null;

        GameObject.Destroy(gameObject);
    }
}


/*
 * 有关json结构(百科详情)
 {

    "code": 200,
    "msg": null,
    "data": {

        "atlasCode": "HC001",
        "firstDis": 2,
        "firstRotation": "270,0,0",
        "minDis": 0.5,
        "maxDis": 3,
        "category": "01",
        "centerPos": "0,0.2,0",
        "atlasAbList": [{
            "abCode": "01-A-2-4",
            "appVersion": "1.0.0",
            "category": "模型",
            "rootNodeName": "根节点",
            "version": 1,
            "url": "/medical-library-upload/bodyAll/bodyAll.unity3dst"
        }],
        "atlasModelList": [{
            "modelName": "MaxilliaryArteryL",
            "system": "循环系统",
            "part": "动脉",
            "layer": 1,
            "isTransparent": false,
            "canOperate": true
        }, {
            "modelName": "IliacArteryR",
            "system": "循环系统",
            "part": "动脉",
            "layer": 1,
            "isTransparent": false,
            "canOperate": true
        }]
    }, 
    "timestamp": 1629881738
}
*/
