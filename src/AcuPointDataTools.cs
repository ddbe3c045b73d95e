/*
 * Loads acupoint and meridian records from a JSON file under the streaming assets folder and
 * serves them by code through a lazily created singleton. One pass over the file's AcuPoint array
 * fills both dictionaries. Reading either property while its dictionary is empty calls init, which
 * reloads both.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One record from the AcuPoint array; type is 0 for an acupoint and 1 for any other entry, which
/// this class files as a meridian.
/// </summary>
public class AcuPointData
{
    public string iso_code;
    public string noun_name;
    public string sm_ch_name;
    public string position;
    public string cure;
    public string handle;
    public int type;
    public AcuPointData()
    {
    }
}

public class AcuPointDataTools
{
    /// <summary>
    /// Static so it can be used without an instance; the startup code passes this same path to
    /// ToPrimaryAPI.WriteJsonZhongYi before starting the atlas requests.
    /// </summary>
    public static string AcuPointDataPath = Path.Combine(Application.streamingAssetsPath, "DataFiles/Acupoint.json");
    private Dictionary<string, AcuPointData> m_AcudataDic; //铜人模型的穴位映射数据
    private Dictionary<string, AcuPointData> m_JingMaidataDic; //铜人模型的经脉映射数据

    public Dictionary<string, AcuPointData> AcudataDic
    {
        get
        {
            // An empty dictionary counts as unloaded, so every access reloads the file while it
            // stays empty.
            if (m_AcudataDic == null || m_AcudataDic.Keys.Count == 0)
            {
                m_AcudataDic = new Dictionary<string, AcuPointData>();
                // A fresh dictionary is made first because readAcuPointJson clears both
                // dictionaries and needs neither to be null; init makes the other one.
                init();
            }
            return m_AcudataDic;
        }
    }

    public Dictionary<string, AcuPointData> JingMaidataDic
    {
        get
        {
            if (m_JingMaidataDic == null || m_JingMaidataDic.Keys.Count == 0)
            {
                m_JingMaidataDic = new Dictionary<string, AcuPointData>();
                init();
            }
            return m_JingMaidataDic;
        }
    }
    static AcuPointDataTools m_Instance;

    public static AcuPointDataTools Instance
    {
        get
        {
            m_Instance = m_Instance == null ? new AcuPointDataTools() : m_Instance;
            return m_Instance;
        }
    }

    /// <summary>
    /// Can also be called directly to force a reload; the clears in readAcuPointJson discard the
    /// old entries first.
    /// </summary>
    public void init()
    {
        if (m_AcudataDic == null)
        { m_AcudataDic = new Dictionary<string, AcuPointData>(); }
        if (m_JingMaidataDic == null)
        { m_JingMaidataDic = new Dictionary<string, AcuPointData>(); }
        readAcuPointJson();
    }

    /// <summary>
    /// 读取穴位数据
    /// </summary>
    private void readAcuPointJson()
    {
        JsonData acudata = FileRead.GetJson(AcuPointDataPath);
        JsonData Acupoints = acudata["AcuPoint"];
        m_AcudataDic.Clear();
        m_JingMaidataDic.Clear();
        // Entries are sorted by the parsed type: 0 goes to the acupoint dictionary, and any other
        // value goes to the meridian dictionary with type stored as 1.
        foreach (JsonData Acupoint in Acupoints)
        {
            AcuPointData point = new AcuPointData();
            if (ValueParser.parseInt(Acupoint["type"].ToString()) == 0)
            {
                point.iso_code = Acupoint["iso_code"].ToString();
                point.noun_name = Acupoint["noun_name"].ToString();
                point.sm_ch_name = Acupoint["sm_ch_name"].ToString();
                point.position = Acupoint["position"].ToString();
                point.cure = Acupoint["cure"].ToString();
                point.handle = Acupoint["handle"].ToString();
                point.type = 0;
                // When an iso_code repeats, the first record read is kept and later ones are
                // dropped.
                if (!m_AcudataDic.ContainsKey(point.iso_code))
                {
                    m_AcudataDic.Add(point.iso_code, point);
                }

            }
            else
            {
                point.iso_code = Acupoint["iso_code"].ToString();
                point.noun_name = Acupoint["noun_name"].ToString();
                point.sm_ch_name = Acupoint["sm_ch_name"].ToString();
                point.position = Acupoint["position"].ToString();
                point.cure = Acupoint["cure"].ToString();
                point.handle = Acupoint["handle"].ToString();
                point.type = 1;
                if (!m_JingMaidataDic.ContainsKey(point.iso_code))
                {
                    m_JingMaidataDic.Add(point.iso_code, point);
                }
            }
        }
    }
    /// <summary>
    /// Returns null for an unknown code; reading the property loads the data if it has not been
    /// loaded yet.
    /// </summary>
    public AcuPointData getAcuPointData(string code)
    {
        if (AcudataDic.ContainsKey(code))
        {
            return AcudataDic[code];
        }
        return null;
    }

    /// <summary>
    /// Like getAcuPointData, this loads the data lazily on first use.
    /// </summary>
    public AcuPointData getJingMaiData(string code)
    {
        if (JingMaidataDic.ContainsKey(code))
        {
            return JingMaidataDic[code];
        }
        return null;
    }
}
