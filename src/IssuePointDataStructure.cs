/*
 * Splits downloaded disease records into two grouped views. General-status and health-history
 * records are enriched from LifeAndHistoryDic and grouped by the record's sysCode. All other
 * records are enriched from PartDefineDataDic and grouped under their system key, or under
 * "other". ProcessData clears both views and rebuilds them, and the getters return the live
 * dictionaries, so callers see the contents change on each rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IssuePointDataStructure
{
    /// <summary>
    /// Matched with string.Contains against this comma-joined text, so any sysName that is a
    /// substring of it counts as an "other" system.
    /// </summary>
    private const string OtherSys = "皮肤系统,血管系统,血液系统,免疫系统,肿瘤,其他";
    /// <summary>
    /// Also a substring test, so a sysCode such as "health" or "Status" is treated as state/history
    /// too.
    /// </summary>
    private const string StateAndHistoryCode = "generalStatus,healthHistory";

    private Dictionary<string, List<DiseaseList>> SpecificDiseaseInfoDic = new Dictionary<string, List<DiseaseList>>();
    private Dictionary<string, List<StateList>> StateAndHistoryInfoDic = new Dictionary<string, List<StateList>>();

    public Dictionary<string, List<DiseaseList>> GetSpecificDiseaseInfoDic
    {
        get { return SpecificDiseaseInfoDic; }
    }

    public Dictionary<string, List<StateList>> GetStateAndHistoryInfoDic
    {
        get { return StateAndHistoryInfoDic; }
    }

    public void IssuePointClear()
    {
        SpecificDiseaseInfoDic.Clear();
        StateAndHistoryInfoDic.Clear();
    }

    public class StateList
    {
        public string icdCode;
        public string content;
        public string disease;
        public string showContent;
        public string title1;
        public string title2;
    }

    public class DiseaseList
    {
        public string mountPoint;
        public string icdCode;
        public string subSystem;
        public string disease;
        public string diseaseType;
        public string maleModelNameArr;
        public string femaleModelNameArr;
    }

    public void ProcessData(Dictionary<string, IssuePointData> issuePointDic)
    {
        IssuePointClear();

        foreach (var item in issuePointDic)
        {
            Sysdiseaselist[] sysDiseaseList = item.Value.sysDiseaseList;

            for (int i = 0; i < sysDiseaseList.Length; i++)
            {
                if (StateAndHistoryCode.Contains(sysDiseaseList[i].sysCode))
                {
                    ProcessStateAndHistory(sysDiseaseList[i]);
                }
                else
                {
                    ProcessDisease(item, sysDiseaseList, i);
                }
            }
        }
        MyLog.log.DebugFormat("一般状况和健康史数据解析完毕:数量={0}", StateAndHistoryInfoDic.Count);
        MyLog.log.DebugFormat("疾病异常数据解析完毕:数量={0}", SpecificDiseaseInfoDic.Count);
    }

    private void ProcessStateAndHistory(Sysdiseaselist sysList)
    {
        // A record whose icdCode is missing from the life-and-history table is dropped without a
        // log entry.
        if (StaticDataFileManager.LifeAndHistoryDic.ContainsKey(sysList.icdCode) == false)
        {
            return;
        }

        var stateHistoryData = StaticDataFileManager.LifeAndHistoryDic[sysList.icdCode];

        var historydata = new StateList()
        {
            icdCode = sysList.icdCode,
            content = stateHistoryData.content,
            disease = sysList.disease,
            showContent = stateHistoryData.showContent,
            title1 = stateHistoryData.title1,
            title2 = stateHistoryData.title2
        };

        // Grouped by the record's own sysCode, which is either generalStatus or healthHistory for
        // records routed here.
        if (StateAndHistoryInfoDic.ContainsKey(sysList.sysCode) == false)
        {
            var dataList = new List<StateList>();
            dataList.Add(historydata);
            StateAndHistoryInfoDic.Add(sysList.sysCode, dataList);
        }
        else
        {
            StateAndHistoryInfoDic[sysList.sysCode].Add(historydata);
        }
    }

    /// <summary>
    /// 整理疾病数据
    /// </summary>
    private void ProcessDisease(KeyValuePair<string, IssuePointData> item, Sysdiseaselist[] sysDiseaseList, int i)
    {
        var modelMark = sysDiseaseList[i].modelMark;
        MyLog.log.DebugFormat("modelMark is  " + modelMark);
        // A modelMark missing from the part table takes the else branch below.
        StaticDataFileManager.PartDefineDataDic.TryGetValue(modelMark, out var tmpPartDefine);

        // Besides the key lookup, the stored NodeName must equal modelMark exactly before the
        // record is used.
        if (tmpPartDefine.NodeName == modelMark) //模型名字匹配
        {
            // Pools the listed systems under one key. For example, a record with sysName "肿瘤" is
            // filed under "other" instead of under item.Key.
            string sysIssueKey = OtherSys.Contains(sysDiseaseList[i].sysName) ? "other" : item.Key;

            var data = new DiseaseList()
            {
                icdCode = sysDiseaseList[i].icdCode,
                subSystem = sysDiseaseList[i].sysName,
                disease = sysDiseaseList[i].disease,
                diseaseType = sysDiseaseList[i].diseaseType,
                mountPoint = tmpPartDefine.NullObjectName,
                maleModelNameArr = tmpPartDefine.MaleModelList,
                femaleModelNameArr = tmpPartDefine.FemaleModelList
            };

            if (SpecificDiseaseInfoDic.ContainsKey(sysIssueKey) == false)
            {
                var dataList = new List<DiseaseList>();
                dataList.Add(data);
                SpecificDiseaseInfoDic.Add(sysIssueKey, dataList);
            }
            else
            {
                SpecificDiseaseInfoDic[sysIssueKey].Add(data);
            }
        }
        else
        {
            MyLog.log.DebugFormat("未找到" + modelMark + "对应的空物体");
        }
    }


    /// <summary>
    /// The indexer throws KeyNotFoundException for a system that has no entries. SystemIconManager
    /// checks ContainsKey before reading this dictionary.
    /// </summary>
    public int GetDiseaseCount(string system)
    {
        return SpecificDiseaseInfoDic[system].Count;
    }
}
