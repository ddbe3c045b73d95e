/*
 * Plain data shapes that LitJson fills from the DataFiles tables. SysModelDefinetion comes from
 * the system model table, LifeAndHistory with Historycontent from the life history table,
 * PartDefineDatas with Partdefine from the part definition table, and BodySystemInfo with
 * SystemContent from the system name table. Property names must match the JSON keys exactly,
 * because LitJson maps them by name.
 */
using Loxodon.Framework.Services;
using UnityEngine;
using LitJson;

public class SysModelDefinetion
{
    public SysModel_Man man { get; set; }

    public SysModel_Woman woman { get; set; }
}

/// <summary>
/// The man and woman structs differ, since only the woman struct has ruXian. GetSysModelList reads
/// each field by name, so a system added here also needs a matching switch case there.
/// </summary>
public struct SysModel_Man
{
    public string[] earv { get; set; }

    public string[] lung { get; set; }

    public string[] oral { get; set; }

    public string[] kidney_ { get; set; }

    public string[] incretion { get; set; }

    public string[] nerve { get; set; }

    public string[] Reproduction_ { get; set; }

    public string[] stomach { get; set; }

    public string[] heart { get; set; }

    public string[] eye { get; set; }

    public string[] wholeBody { get; set; }
}

public struct SysModel_Woman
{
    public string[] earv { get; set; }

    public string[] lung { get; set; }

    public string[] oral { get; set; }

    public string[] kidney_ { get; set; }

    public string[] incretion { get; set; }

    public string[] ruXian { get; set; }

    public string[] nerve { get; set; }

    public string[] Reproduction_ { get; set; }

    public string[] stomach { get; set; }

    public string[] wholeBody { get; set; }

    public string[] heart { get; set; }

    public string[] eye { get; set; }
}

public class LifeAndHistory
{
    public Historycontent[] HistoryContent { get; set; }
}

/// <summary>
/// Being a struct, a Historycontent taken from the cached dictionary is a copy; changing it leaves
/// the table unchanged.
/// </summary>
public struct Historycontent
{
    /// <summary>
    /// The key of LifeAndHistoryDic.
    /// </summary>
    public string icd { get; set; }

    public string content { get; set; }

    public string showContent { get; set; }

    public string title2 { get; set; }

    public string title1 { get; set; }

    /// <summary>
    /// Joins the fields with colons, title1 before title2; null fields appear as empty text.
    /// </summary>
    public override string ToString()
    {
        return icd + ":" + content + ":" + showContent + ":" + title1 + ":" + title2;
    }
}

public class PartDefineDatas
{
    public Partdefine[] PartDefine { get; set; }
}

/// <summary>
/// Also a struct, so a Partdefine read from PartDefineDataDic is a copy.
/// </summary>
public struct Partdefine
{
    public string Prefix { get; set; }

    public string AbnormalName { get; set; }

    public string NullObjectName { get; set; }

    public string PartName { get; set; }

    /// <summary>
    /// The key of PartDefineDataDic, so only the first entry with a given NodeName in the file is
    /// kept.
    /// </summary>
    public string NodeName { get; set; }

    public string MaleModelList { get; set; }

    public string FemaleModelList { get; set; }

    public string KeyWord { get; set; }
}

public class BodySystemInfo
{
    public SystemContent[] SystemContent { get; set; }
}

public struct SystemContent
{
    public string type { get; set; }

    public string anomaly { get; set; }

    public string system { get; set; }

    public string part { get; set; }

    public string mark { get; set; }

    public string cname { get; set; }

    public string keywords { get; set; }
}
