/*
 * Reads a JSON mind map from streaming assets and rebuilds it as a GameObject hierarchy under the
 * scene object XMindTreeRoot. Each topic becomes one object, with a DGuideTreeNodeProperties
 * component holding its title, note and marker flags. createMindDataTree starts the chain
 * loadJsonData, StartAnalyzeJsonData and then analyzeJsonData, which recurses depth first. The
 * static Root exposes the tree through GetXmindTreeRoot.
 */
using DG.Tweening;
using LitJson;
using System.IO;
using UnityEngine;

public class DGuideDataManager : MonoBehaviour, IDGuideDataManager
{

    const string DataFileName = "DiseaseGuideTree.json";
    const string DataTreeRootNode = "XMindTreeRoot";

    JsonData jsdata;
    /// <summary>
    /// Static, so GetXmindTreeRoot works without an instance; it stays null until the tree has been
    /// built.
    /// </summary>
    static GameObject Root;
    public void Dispose()
    {

    }

    void loadJsonData()
    {
        string jstext = FileRead.getStreamingAssetText(Path.Combine(Application.streamingAssetsPath, "DataFiles", DataFileName));
        jsdata = JsonMapper.ToObject(jstext);
        StartAnalyzeJsonData();
    }

    void StartAnalyzeJsonData()
    {
        var treeRoot = GameObject.Find(DataTreeRootNode).transform;
        Root = treeRoot.gameObject;
        // Only the root topic of the first array element is read, and its object becomes a child
        // of XMindTreeRoot.
        analyzeJsonData(jsdata[0]["topic"], treeRoot);
    }




    void analyzeJsonData(JsonData data, Transform parent)
    {
        GameObject node = new GameObject();
        if (parent != null)
        {
            node.transform.SetParent(parent);
        }
        DGuideTreeNodeProperties properties = node.AddComponent<DGuideTreeNodeProperties>();
        var title = data["title"].ToString();
        properties.title = title;
        if (data.ContainsKey("makers"))
        {
            AnalizeMarkers(data["makers"], properties);
        }


        if (data.ContainsKey("note"))
        {
            properties.note = data["note"].ToString();
            node.name = data["note"].ToString();
        }
        else
        {
            node.name = title;
        }



        //查看是否含有多个子标签
        if (data.ContainsKey("topics"))
        {
            var subdata = data["topics"];
            foreach (JsonData js in subdata)
            {
                analyzeJsonData(js, node.transform);
            }
        }
        else if (data.ContainsKey("topic"))
        {
            // Reached only when there is no "topics" array; the single child topic is then
            // recursed into.
            analyzeJsonData(data["topic"], node.transform);
        }



    }

    /// <summary>
    /// 捕抓标记
    /// </summary>
    /// <param name="markers"></param>
    void AnalizeMarkers(JsonData markers, DGuideTreeNodeProperties properties)
    {
        // Set before the loop, so a later "star-red" marker overrides it. Markers apply in order
        // and a later type marker replaces an earlier one, e.g. ["priority-2","flag-red"] leaves
        // StartPoint; unknown markers are ignored.
        properties.showmethod = GuideContentShowMethod.ConnetParent; //如果没有标注,默认情况下是连接标注节点的子节点
        for (int i = 0, n = markers.Count; i < n; i++)
        {
            string markname = markers[i].ToString();
            if (markname == "priority-1") //一级图标解析
            {
                properties.guideNodeType = GuideNodeType.Root;
            }
            else if (markname == "priority-2")
            {
                properties.guideNodeType = GuideNodeType.ModelSelect;
            }
            else if (markname == "priority-3")
            {
                properties.guideNodeType = GuideNodeType.UISelect;
            }
            else if (markname == "priority-4")
            {
                properties.guideNodeType = GuideNodeType.Abnormal;
            }
            else if (markname == "flag-red")
            {
                properties.guideNodeType = GuideNodeType.StartPoint;
            }
            else if (markname == "star-red")
            {
                properties.showmethod = GuideContentShowMethod.SelfOnly;
            }
            else if (markname == "people-dark-blue")
            {
                properties.sex = GuideNodeSex.Male;
            }
            else if (markname == "people-red")
            {
                properties.sex = GuideNodeSex.Female;
            }
        }
    }


    public void createMindDataTree()
    {
        loadJsonData();
    }

    public static GameObject GetXmindTreeRoot()
    {
        return Root;
    }


}
