/*
 * Holds the data shapes of the atlas server's response and the scene's node index. NodeTools, a
 * lazily created singleton, reads the outline array of Pedia.json into entries keyed by name. It
 * then pairs each MeshRenderer under AllModelRoot with the entry of the same name and stores its
 * transform and materials there. The query methods read MeshNodeBuffer, which builds itself on
 * first use, and initAllData rebuilds it after models are added. ZhongYiNodeTools visits renderers
 * directly without using the index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#region 接口层

/// <summary>
/// One bundle of an atlas; category decides how the loader treats it, with 02 loaded as art and
/// every other value instantiated as models.
/// </summary>
public class AtlasABInfo
{
    public string abCode;
    public string appVersion;
    public string category;
    public string rootNodeName;
    public int version;
    public string url;
}

public class AtlasModelInfo
{
    public bool canOperate;
    public bool isTransparent;
    public int layer;
    public string modelName;
    public string part;
    public string system;
}

/// <summary>
/// An atlas as parsed from the server response, with its bundle list and per-model settings keyed
/// by string.
/// </summary>
public class AtlasInfo
{
    public AtlasABInfo[] ablist;
    public string atlasCode;
    public Dictionary<string, AtlasModelInfo> modellist;
    public string category;
    public Vector3 centerPos;
    public float firstDis;
    public Vector3 firstRotation;
    public float maxDis;
    public float minDis;

    public override string ToString()
    {
        return string.Format("{0},{1},{2},{3},{4},{5}",atlasCode, category, centerPos,
            firstDis, firstRotation, ablist.Length);
    }
}

#endregion 数据结构走小服务器的接口

#region 穴位节点数据

/// <summary>
/// Data of one model node: the text fields come from Pedia.json, while trans and defaultMtrs are
/// filled in when a matching renderer is found in the scene.
/// </summary>
public class MeshProperties
{
    public string system;

    public string name;
    public string ChineseName;

    public string EnglishName;
    public string introduce;
    public string level;
    public string part;

    public Transform trans;
    public Material[] defaultMtrs;
}

public class NodeTools
{
    private string m_PediaDataPath;
    public string PediaDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(m_PediaDataPath))
            {
                m_PediaDataPath = Path.Combine(Application.streamingAssetsPath,
                    "DataFiles/Pedia.json");
            }
            return m_PediaDataPath;
        }
    }

    static NodeTools m_Instance;

    public static NodeTools Instance
    {
        get
        {
            m_Instance = m_Instance == null ? new NodeTools() : m_Instance;
            return m_Instance;
        }
    }

    /// <summary>
    /// 所有需要操作的模型数据
    /// </summary>
    Dictionary<string, MeshProperties> m_AllPediaData = new Dictionary<string, MeshProperties>();

    /// <summary>
    /// 当前能够操作的模型的字符串
    /// </summary>
    Dictionary<string, MeshProperties> m_MeshNodeBuffer =
        new Dictionary<string, MeshProperties>();

    public Dictionary<string, MeshProperties> MeshNodeBuffer
    {
        get
        {
            // An empty buffer counts as unbuilt, so it is rebuilt on every access while no scene
            // renderer matches a Pedia entry.
            if (m_MeshNodeBuffer.Keys.Count == 0)
            {
                //初始化所有数据
                if (m_AllPediaData.Keys.Count == 0)
                {
                    MyLog.log.Debug("加载百科json文件");
                    readAllPediaData();
                }
                MyLog.log.Debug("处理出所有的场景内的物体数据");
                retrieveAllSubNode();
            }

            return m_MeshNodeBuffer;
        }
    }

    public void initAllData()
    {
        MyLog.log.Debug("加载百科json文件");
        readAllPediaData();
        MyLog.log.Debug("处理出所有的场景内的物体数据");
        retrieveAllSubNode();
    }
    /// <summary>
    /// 读取文件
    /// </summary>
    private void readAllPediaData()
    {
        // Once filled, the file is never read again, so later calls to initAllData only rescan the
        // scene.
        if (m_AllPediaData.Count > 0)
        { return; }
        m_AllPediaData.Clear();
        LitJson.JsonData rootNode = FileRead.GetJson(PediaDataPath);
        
        LitJson.JsonData meshNodes = rootNode["outline"];
        foreach (LitJson.JsonData meshnode in meshNodes)
        {
            MeshProperties data = new MeshProperties();
            data.system = meshnode["system"].ToString();
            data.name = meshnode["name"].ToString();
            data.ChineseName = meshnode["ChineseName"].ToString();
            data.EnglishName = meshnode["EnglishName"].ToString();
            data.introduce = meshnode["introduce"].ToString();
            data.level = meshnode["level"].ToString();
            data.part = meshnode["part"].ToString();
            // A name repeated in the file makes Add throw, since Dictionary.Add rejects duplicate
            // keys.
            m_AllPediaData.Add(data.name, data);
        }
        rootNode.Clear();
    }

    /// <summary>
    /// 寻找场景内部所有的节点
    /// </summary>
    private void retrieveAllSubNode()
    {
        m_MeshNodeBuffer.Clear();
        // Called without includeInactive, so renderers on inactive objects are skipped and hidden
        // models are left out of the buffer.
        MeshRenderer[] modelnodes = GameObject.Find("AllModelRoot").transform.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer modelnode in modelnodes)
        {
            MeshProperties data = new MeshProperties();
            // Renderers whose name has no Pedia entry are left out.
            if (m_AllPediaData.ContainsKey(modelnode.name))
            {
                // The stored object is the same one held in m_AllPediaData, so setting trans and
                // defaultMtrs here changes that entry too.
                data = m_AllPediaData[modelnode.name];
                data.trans = modelnode.transform;
                data.defaultMtrs = modelnode.materials;
                if (!m_MeshNodeBuffer.ContainsKey(data.name))
                {
                    m_MeshNodeBuffer.Add(data.name, data);
                }
                else
                {
                    MyLog.log.DebugFormat("这个模型存在重名:{0}", modelnode.name);
                }
            }
        }
    }

    /// <summary>
    /// Matches by name, so any entry with the same name as target is excluded, and only entries
    /// whose GameObject is active are returned.
    /// </summary>
    public Transform[] getTransformExcept(Transform target)
    {
        List<Transform> result = new List<Transform>();
        foreach (string key in MeshNodeBuffer.Keys)
        {
            if (MeshNodeBuffer[key].name != target.name
                && MeshNodeBuffer[key].trans.gameObject.activeSelf)
                result.Add(MeshNodeBuffer[key].trans);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name not in the buffer, unlike the acupoint lookups, which
    /// return null.
    /// </summary>
    public MeshProperties getMeshProperty(string name)
    {
        return MeshNodeBuffer[name];
    }

    /// <summary>
    /// 获取符合筛选的模型数据集合，并且返回符合某一类或者某种条件的模型
    /// </summary>
    /// <param name="system"></param>
    /// <param name="level"></param>
    /// <param name="doForBigger"></param>
    /// <param name="doForSmaller"></param>
    /// <returns></returns>
    public List<MeshProperties> selectModelBiggerSystemLevel(string system, string level,
        Action<Transform> doForBigger, Action<Transform> doForSmaller)
    {
        List<MeshProperties> biggerResult = new List<MeshProperties>();
        foreach (string key in MeshNodeBuffer.Keys)
        {
            // Entries of other systems get neither callback.
            if (MeshNodeBuffer[key].system == system)
            {
                // Levels are compared as integers, and a non-numeric level makes int.Parse throw;
                // with level "2", an entry of level 3 counts as bigger, while levels 2 and 1 go to
                // doForSmaller.
                if (int.Parse(MeshNodeBuffer[key].level) > int.Parse(level))
                {
                    biggerResult.Add(MeshNodeBuffer[key]);
                    if (doForBigger != null)
                    {
                        doForBigger(MeshNodeBuffer[key].trans);
                    }
                }
                else
                {
                    if (doForSmaller != null)
                    {
                        doForSmaller(MeshNodeBuffer[key].trans);
                    }
                }
            }
        }
        return biggerResult;
    }


    /// <summary>
    /// 获取符合筛选的模型数据集合，并且返回符合某一类或者某种条件的模型
    /// </summary>
    /// <param name="part"></param>
    /// <param name="doWhenEqual"></param>
    /// <param name="doWhenNotEqual"></param>
    /// <returns></returns>
    public List<MeshProperties> selectModelByPart(string part, Action<Transform> doWhenEqual, Action<Transform> doWhenNotEqual)
    {
        List<MeshProperties> result = new List<MeshProperties>();
        foreach (string key in MeshNodeBuffer.Keys)
        {
            // Every entry gets exactly one of the two callbacks, so the whole buffer is split into
            // the two groups.
            if (MeshNodeBuffer[key].part == part)
            {
                result.Add(MeshNodeBuffer[key]);
                if (doWhenEqual != null)
                {
                    doWhenEqual(MeshNodeBuffer[key].trans);
                }
            }
            else
            {
                if (doWhenNotEqual != null)
                {
                    doWhenNotEqual(MeshNodeBuffer[key].trans);
                }
            }
        }
        return result;
    }

    #endregion 获取数据接口
}

public class ZhongYiNodeTools
{
    /// <summary>
    /// Walks all renderers under AllModelRoot, including ones with no Pedia entry, and passes each
    /// transform to OnNode; a null OnNode does nothing.
    /// </summary>
    public static void doActionForEachNode(Action<Transform> OnNode)
    {
        MeshRenderer[] allnodes = GameObject.Find("AllModelRoot").transform.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer node in allnodes)
        {
            if (OnNode != null)
            {
                OnNode(node.transform);
            }
        }
    }
}
