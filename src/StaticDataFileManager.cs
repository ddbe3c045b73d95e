/*
 * Gives lazy, static access to JSON tables under StreamingAssets/DataFiles. Each property or
 * getter reads and parses its file on first use and caches the result in a static field for later
 * calls. The life history and part definition tables are reindexed into dictionaries keyed by icd
 * and by NodeName; the first entry for a key is kept and the rest are logged. GetSysModelList
 * picks a model name array from the system model table by gender and anatomy system. Nothing here
 * resets a cache, so a file changed after its first read is not read again.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using Loxodon.Framework.Services;
using UnityEngine;

//包含了数据文件夹应该放的位置
public class StaticDataFileManager
{
    /// <summary>
    /// Built once when the class is initialised, from Application.streamingAssetsPath.
    /// </summary>
    private static string DataFileBasePath = Path.Combine(Application.streamingAssetsPath, "DataFiles");
    public static SysModelDefinetion SysModelDefData
    {
        get
        {

            // The null check runs on every access, so the file is read only while the cache is
            // still empty.
            if (m_sysmodeldefdata == null)
            {
                m_sysmodeldefdata=JsonMapper.ToObject<SysModelDefinetion>(FileRead.GetFileStr(Path.Combine(DataFileBasePath, "SysModelDef.json")));
                MyLog.log.DebugFormat("加载系统模型对应表完毕！");
            }
            return m_sysmodeldefdata;
        }
    }
    private static SysModelDefinetion m_sysmodeldefdata;
    /// <summary>
    /// Passes through to StaticModelMaterial.Instance; this method reads no file itself.
    /// </summary>
    public static StaticModelMaterial GetStaticModelMaterial()
    {
        return StaticModelMaterial.Instance;
    }

    public static Dictionary<string, Historycontent> LifeAndHistoryDic
    {
        get
        {
            if (m_lifeandhistoryDic == null)
            {
                // The parsed wrapper object is only used to fill the dictionary and is not kept.
                LifeAndHistory histories= JsonMapper.ToObject<LifeAndHistory>(FileRead.GetFileStr(Path.Combine(DataFileBasePath, "LifeAndHistoryNew.json")));
                m_lifeandhistoryDic = new Dictionary<string, Historycontent>();
                // Gathers each repeated icd behind a comma, for example ",A1,B2", so all
                // duplicates go out in a single log line.
                string messlog = "";
                foreach (var c in histories.HistoryContent)
                {
                    // The first occurrence wins; later entries with the same icd stay out of the
                    // dictionary.
                    if (!m_lifeandhistoryDic.ContainsKey(c.icd))
                    {
                        m_lifeandhistoryDic.Add(c.icd,c);
                    }
                    else
                    {
                        messlog += "," + c.icd;
                    }
                }
                // Logged only when at least one duplicate was found.
                if (!string.IsNullOrEmpty(messlog))
                {
                    MyLog.log.DebugFormat("健康史数据加载出现重复！{0}", messlog);
                }
                MyLog.log.DebugFormat("健康史数据表完毕！");
            }
            return m_lifeandhistoryDic;
        }
    }
    private static Dictionary<string, Historycontent> m_lifeandhistoryDic;

    public static Dictionary<string, Partdefine> PartDefineDataDic
    {
        get
        {
            if (m_PartDefineDataDic == null)
            {
                PartDefineDatas datas= JsonMapper.ToObject<PartDefineDatas>(FileRead.GetFileStr(Path.Combine(DataFileBasePath, "PartDefinination.json")));
                m_PartDefineDataDic = new Dictionary<string, Partdefine>();
                foreach (var d in datas.PartDefine)
                {
                    // Keyed by NodeName, while the duplicate log reports the skipped entry's
                    // PartName.
                    if (!m_PartDefineDataDic.ContainsKey(d.NodeName))
                    {
                        m_PartDefineDataDic.Add(d.NodeName, d);
                    }
                    else
                    {
                        MyLog.log.DebugFormat("局部定义加载存在重复！{0}", d.PartName);
                    }
                }
                MyLog.log.DebugFormat("身体局部定义数据表加载完毕！");
            }
            return m_PartDefineDataDic;
        }
    }
    private static Dictionary<string, Partdefine> m_PartDefineDataDic;

    /// <summary>
    /// Returns the model names configured for one system. When the system has no case for that
    /// gender, the default logs an error and the result is null. ruXian exists only in the woman
    /// table, so asking for it with Male reaches the default. Every gender other than Male reads
    /// the woman table.
    /// </summary>
    public static string[] GetSysModelList(Gender gender, AnatomySystemType sysname)
    {
        // Stays null when the default case is taken.
        string[] sysModel=null;
        if (gender==Gender.Male)
        {
            switch (sysname)
            {
                case AnatomySystemType.earv:
                    sysModel = SysModelDefData.man.earv;
                    break;
                case AnatomySystemType.lung:
                    sysModel = SysModelDefData.man.lung;
                    break;
                case AnatomySystemType.oral:
                    sysModel = SysModelDefData.man.oral;
                    break;
                case AnatomySystemType.kidney_:
                    sysModel = SysModelDefData.man.kidney_;
                    break;
                case AnatomySystemType.incretion:
                    sysModel = SysModelDefData.man.incretion;
                    break;
                case AnatomySystemType.nerve:
                    sysModel = SysModelDefData.man.nerve;
                    break;
                case AnatomySystemType.Reproduction_:
                    sysModel = SysModelDefData.man.Reproduction_;
                    break;
                case AnatomySystemType.stomach:
                    sysModel = SysModelDefData.man.stomach;
                    break;
                case AnatomySystemType.heart:
                    sysModel = SysModelDefData.man.heart;
                    break;
                case AnatomySystemType.eye:
                    sysModel = SysModelDefData.man.eye;
                    break;
                case AnatomySystemType.wholeBody:
                    sysModel = SysModelDefData.man.wholeBody;
                    break;
                default:
                    MyLog.log.ErrorFormat("该男性系统名称不存在：{0}", sysname);
                    break;
            }
        }
        else
        {
            switch (sysname)
            {
                case AnatomySystemType.earv:
                    sysModel = SysModelDefData.woman.earv;
                    break;
                case AnatomySystemType.lung:
                    sysModel = SysModelDefData.woman.lung;
                    break;
                case AnatomySystemType.oral:
                    sysModel = SysModelDefData.woman.oral;
                    break;
                case AnatomySystemType.kidney_:
                    sysModel = SysModelDefData.woman.kidney_;
                    break;
                case AnatomySystemType.incretion:
                    sysModel = SysModelDefData.woman.incretion;
                    break;
                case AnatomySystemType.ruXian:
                    sysModel = SysModelDefData.woman.ruXian;
                    break;
                case AnatomySystemType.nerve:
                    sysModel = SysModelDefData.woman.nerve;
                    break;
                case AnatomySystemType.Reproduction_:
                    sysModel = SysModelDefData.woman.Reproduction_;
                    break;
                case AnatomySystemType.stomach:
                    sysModel = SysModelDefData.woman.stomach;
                    break;
                case AnatomySystemType.heart:
                    sysModel = SysModelDefData.woman.heart;
                    break;
                case AnatomySystemType.eye:
                    sysModel = SysModelDefData.woman.eye;
                    break;
                case AnatomySystemType.wholeBody:
                    sysModel = SysModelDefData.woman.wholeBody;
                    break;
                default:
                    MyLog.log.ErrorFormat("该女性系统名称不存在：{0}", sysname);
                    break;
            }
        }
        return sysModel;
    }
    public static Historycontent GetLifeHistoryByIcd(string icd)
    {
        // Both the check and the read go through LifeAndHistoryDic, which builds the dictionary on
        // first access.
        if (LifeAndHistoryDic.ContainsKey(icd))
        {
            return LifeAndHistoryDic[icd];
        }
        else
        {
            MyLog.log.ErrorFormat("该ICD code在LifeHistory表中不存在！code={0}",icd);
            // A missing code is logged and gives a default struct whose string fields are all
            // null, not a null result.
            return new Historycontent();
        }
    }

    private static BodySystemInfo m_systemInfo;

    /// <summary>
    /// Same lazy read-once pattern as the properties above, for Sys2Name.json.
    /// </summary>
    public static BodySystemInfo GetSystemInfo()
    {
        if (m_systemInfo == null)
        {
            m_systemInfo = JsonMapper.ToObject<BodySystemInfo>(FileRead.GetFileStr(Path.Combine(DataFileBasePath, "Sys2Name.json")));
        }
        return m_systemInfo;
    }

    /// <summary>
    /// Both caches come from the same HidePart.json, one from its "part" member and one from its
    /// "lishui_part" member. Each getter reads and parses the file on its own first call.
    /// </summary>
    private static JsonData hidepartData = null;
    private static JsonData LiShuiHidepartData = null;
    public static JsonData getHidepartData()
    {
        if (hidepartData==null)
        {
            // The path is built from streamingAssetsPath directly, not from DataFileBasePath, but
            // it points to the same DataFiles folder.
            hidepartData = FileRead.GetJson(Path.Combine(Application.streamingAssetsPath, "DataFiles", "HidePart.json"))["part"];
        }
        return hidepartData;
    }

    public static JsonData getLiShuiHidepartData()
    {
        if (LiShuiHidepartData == null)
        {
            LiShuiHidepartData = FileRead.GetJson(Path.Combine(Application.streamingAssetsPath, "DataFiles", "HidePart.json"))["lishui_part"];
        }
        return LiShuiHidepartData;
    }
}
