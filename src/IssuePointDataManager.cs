/*
 * Downloads JSON of per-system disease records, indexes them by system code and builds two derived
 * views from them: the IssuePointDataStructure groupings, and a map from mount-point name to the
 * diseases whose modelMark matches a part definition. webGetIssuePointData starts the request as a
 * coroutine. On success OnGetIssuePointDataComplete parses the data, builds both views and
 * publishes IssuePointDataCalcEndMessage. On failure it logs, shows a toast and publishes the same
 * message, so listeners are notified in both cases. setFakeInfo sends a given string through the
 * same parse path.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class IssuePointDataManager : MonoBehaviour, IIssuePointDataManager
{
    /// <summary>
    /// Keyed by each system's sysCode, and refilled from scratch on each successful parse.
    /// </summary>
    private Dictionary<string, IssuePointData> issuePointDataDic = new Dictionary<string, IssuePointData>();
    private IssuePointDataStructure IssuePointDataStructure = new IssuePointDataStructure();
    /// <summary>
    /// Keyed by NullObjectName, and rebuilt after issuePointDataDic on each parse.
    /// </summary>
    private Dictionary<string, ModelNodeBaseDisease> modelBaseDiseaseDataDic = new Dictionary<string, ModelNodeBaseDisease>();

    public Dictionary<string, IssuePointData> getIssuePointDataPool()
    {
        return issuePointDataDic;
    }

    public IssuePointDataStructure getIssuePointDataStructure()
    {
        return IssuePointDataStructure;
    }

    public void Dispose()
    {
        issuePointDataDic.Clear();
        Destroy(gameObject);
    }

    public void webGetIssuePointData()
    {
        var url = PropertiesManager.Instance.getIssuePointUrl();

        StartCoroutine(
            WebRequestTools.HttpGet(url, s =>
            {
                OnGetIssuePointDataComplete(s);
            },
                s =>
                {
                    MyLog.log.ErrorFormat("下载ICD10疾病数据失败 {0}", s);

                    ToastWindowController.Show("108", 5);

                    // On failure nothing is cleared, so listeners see whatever the dictionaries
                    // held before the request.
                    MessageManager.getInstance().Publish(new IssuePointDataCalcEndMessage(this));
                }
            )
        );
    }

    private void OnGetIssuePointDataComplete(string s)
    {
        MyLog.log.DebugFormat("下载ICD10疾病数据数据完毕！{0}", s);

        // Add below throws ArgumentException when the payload repeats a sysCode; the dictionary is
        // then left partly filled and no message is published.
        issuePointDataDic.Clear();

        // The payload must be an object with a "data" array. Each element is turned back into JSON
        // and mapped onto IssuePointData by property name.
        var parseData = JsonMapper.ToObject(s);

        foreach (JsonData data in parseData["data"])
        {
            var tmpData = JsonMapper.ToObject<IssuePointData>(data.ToJson());
            issuePointDataDic.Add(tmpData.sysCode, tmpData);
        }

        // Runs only after the dictionary is complete, because ProcessData walks every entry.
        IssuePointDataStructure.ProcessData(issuePointDataDic);

        MyLog.log.DebugFormat("下载ICD10解析完毕，数量={0}", issuePointDataDic.Count);

        // Both derived views are built before the message goes out, so a subscriber can read
        // either one.
        calculateModeNodeBaseData();

        MessageManager.getInstance().Publish(new IssuePointDataCalcEndMessage(this));
    }

    public Dictionary<string, ModelNodeBaseDisease> getModelBaseDiseaseDataDic()
    {
        return modelBaseDiseaseDataDic;
    }

    /// <summary>
    /// Compares every part definition with every disease of every system, so the cost is parts
    /// times total diseases. Parts that share a NullObjectName are merged into one entry.
    /// </summary>
    private void calculateModeNodeBaseData()
    {
        modelBaseDiseaseDataDic.Clear();

        foreach (var partPair in StaticDataFileManager.PartDefineDataDic)
        {
            foreach (var systemPair in issuePointDataDic)
            {
                var sysCode = systemPair.Value.sysCode;

                foreach (var disease in systemPair.Value.sysDiseaseList)
                {
                    if (disease.modelMark == partPair.Value.NodeName)
                    {
                        if (modelBaseDiseaseDataDic.ContainsKey(partPair.Value.NullObjectName))
                        {
                            modelBaseDiseaseDataDic[partPair.Value.NullObjectName].diseaseData.Add(disease);
                            // Codes are joined without a separator. For example, an entry created
                            // from system "A" that later matches a disease with sysCode "B"
                            // becomes "AB".
                            modelBaseDiseaseDataDic[partPair.Value.NullObjectName].syscode += disease.sysCode;
                        }
                        else
                        {
                            ModelNodeBaseDisease mb = new ModelNodeBaseDisease();
                            mb.diseaseData = new List<Sysdiseaselist>();
                            mb.diseaseData.Add(disease);
                            mb.nullModelMark = partPair.Value.NullObjectName;
                            mb.partdefine = partPair.Value;
                            // The first matching record takes the owning system's code, while
                            // later records append each disease's own sysCode.
                            mb.syscode = sysCode;

                            modelBaseDiseaseDataDic.Add(mb.nullModelMark, mb);
                        }
                    }
                }
            }
        }


        MyLog.log.DebugFormat(
            "基于空物体挂载点个数的疾病数据匹配完毕，数量={0}",
            modelBaseDiseaseDataDic.Count
        );
    }


    public void setFakeInfo(string s)
    {
        OnGetIssuePointDataComplete(s);
    }
}

public class IssuePointData
{
    public Sysdiseaselist[] sysDiseaseList { set; get; }
    public string sysCode { set; get; }
    public string sysName { set; get; }
}

public class Sysdiseaselist
{
    public string sysCode { set; get; }
    public string modelMark { set; get; }
    public string disease { set; get; }
    public string icdCode { set; get; }
    public string sysName { set; get; }
    public string diseaseType { set; get; }
}

/// <summary>
/// 以空物体为索引，设置后的BaseNode数据字典
/// 用于设置发光效果
/// </summary>
public class ModelNodeBaseDisease
{
    /// <summary>
    ///  空物体挂载点名字
    /// </summary>
    public string nullModelMark { set; get; }

    /// <summary>
    ///  此挂载点下面挂载的疾病数据
    /// </summary>
    public List<Sysdiseaselist> diseaseData { set; get; }

    /// <summary>
    /// 此挂载点的基础数据
    /// </summary>
    public Partdefine partdefine { set; get; }

    /// <summary>
    /// 此挂载点下疾病记录所属的系统编码（多条时依次拼接）
    /// </summary>
    public string syscode { set; get; }
}
