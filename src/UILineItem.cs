/*
 * Creates one label under partMark for each child of the given parent that also appears in the
 * XMindTreeRoot tree. Each label is titled from that tree node, and its button is wired to report
 * the node notes. The labels and the parents' first children are then handed to the main camera's
 * UILine as points and mainPoint. Created labels are also kept in the static UIList.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UILineItem
{
    public static List<GameObject> UIList = new List<GameObject>();

    private Transform Parent;

    private GameObject ItemRoot;
    
    private string itemPath;

    public string ItemPath
    {
        get { return itemPath; }
        set { itemPath = value; }
    }

    public UILineItem(Transform parent, System.Action callback)
    {
        ItemPath = "Prefeb/UI/PainUI/CanvasDiseaseGuide";
        Parent = parent;

        //在新版的XMind中，都放在mainlevel的partMark的节点都存在
        ItemRoot = GameObject.Find("partMark");
    }

    public void Create()
    {
        GameObject item = Resources.Load<GameObject>(ItemPath);



        GameObject mainParent = GameObject.Find("XMindTreeRoot");
        List<GameObject> mainpoints = new List<GameObject>();
        List<GameObject> points = new List<GameObject>();

        //异常列表子节点生成
        for (int i = 0; i < Parent.childCount; i++)
        {
            // Children with no matching tree node are skipped, so no label or point is added for
            // them.
            Transform objInTree = SearchObject.FindChild(mainParent.transform, Parent.GetChild(i).name);
            if(objInTree == null) continue;

            Transform markNode = SearchObject.FindChild(ItemRoot.transform,Parent.GetChild(i).name+"_mark");

            // Each label goes under a node named after the child plus "_mark".
            GameObject go = GameObject.Instantiate(item, markNode);
            UIList.Add(go);
            mainpoints.Add(Parent.GetChild(i).GetChild(0).gameObject);
            points.Add(go);

            DGuideTreeNodeProperties pp = objInTree.GetComponent<DGuideTreeNodeProperties>();

                      
            string desc = pp.title;

            // For leaf-only abnormal nodes the parent's title is put first, so parent A and leaf B
            // give AB.
            if(pp.showmethod == GuideContentShowMethod.OnlyShowLeaf && pp.guideNodeType == GuideNodeType.Abnormal)
            {
                DGuideTreeNodeProperties parentpp = pp.transform.parent.GetComponent<DGuideTreeNodeProperties>();
                
                desc = parentpp.title + pp.title;
            }
            

            go.GetComponentInChildren<Text>().text = desc;
            Regist(go, pp);
        }

        UILine mls = Camera.main.GetComponent<UILine>();
        mls.mainPoint = mainpoints.ToArray();
        mls.points = points.ToArray();
    }

    /// <summary>
    /// 向cs上报
    /// </summary>
    /// <param name="Item"></param>
    /// <param name="propertie"></param>
    public void Regist(GameObject Item, DGuideTreeNodeProperties propertie)
    {
        Button btn = Item.GetComponentInChildren<Button>();

        DGuideTreeNodeProperties realpp = propertie.transform.parent.GetComponent<DGuideTreeNodeProperties>();
                                        
        // The reported string is the parent node's note, a colon, then this node's note.
        string notevalue = realpp.note + ":" + propertie.note;

        // Old listeners are removed so that a re-registered button reports only once.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            OnItem2Click(notevalue);
        });
        
    }

    private void OnItem2Click(string note)
    {
        ToPrimaryAPI.OnDguidBodyClick(note);
    }
}
