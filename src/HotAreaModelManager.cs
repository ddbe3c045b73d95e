/*
 * Turns clicks on the body model's collider meshes into navigation through the mind-map tree. A
 * hit object's name is matched to a tree node, and the camera moves to a mark with the same name.
 * The type of that node's first child decides whether sub-colliders are shown, list contents are
 * logged or notes are reported to the host app, and the selection level is set to 1. init binds
 * the tree root and the click subscription, setCanUse binds the model roots and sets first-level
 * visibility, and doBackBtn restores that state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HotAreaModelManager : MonoBehaviour, IHotAreaModelManager
{
    //xmind树根节点
    Transform XmindRoot;

    //模型树根节点
    Transform modelroot;

    //模型树碰撞体根节点
    Transform colliderroot;

    /// <summary>
    /// A child of the body node that is left out of the first-level names, so its collider stays
    /// hidden at the top level.
    /// </summary>
    private string MainPartExcept = "全身部位";

    private List<IDisposable> messageHandlers = new List<IDisposable>();

    ModelRenderEffect Setting;
    /// <summary>
    /// The body node's child names framed by colons: children A, B and 全身部位 give ":A:B:", so a
    /// search for ":" + name + ":" matches whole names only.
    /// </summary>
    string firstLevelNames;

    bool canUse;

    /// <summary>
    /// 0 is the top level; a click on a node with children sets it to 1, and doBackBtn returns it
    /// to 0.
    /// </summary>
    int currentSelectLevel;

    public void doBackBtn()
    {
        if(currentSelectLevel != 0)
        {
            currentSelectLevel = 0;
            InitHotAreaStat();
            ToPrimaryAPI.ShowTopBarTitle("哪疼点哪-AI自诊");
            hideSpecify(true);
        }
    }

    public int getCurrentLeve()
    {
        return currentSelectLevel;
    }

    public void setCurrentLeve(int level)
    {
        currentSelectLevel = level;
    }

    public void Dispose()
    {
        foreach (var handler in messageHandlers)
        {
            handler.Dispose();
        }
    }

    public void init()
    {
        canUse = false;
        // Needs objects named ModelRenderEffect and XMindTreeRoot in the scene; canUse is reset so
        // that a repeated init waits for setCanUse.
        Setting = GameObject.Find("ModelRenderEffect").GetComponent<ModelRenderEffect>();
        XmindRoot = GameObject.Find("XMindTreeRoot").transform;
        registEvents();
        ToPrimaryAPI.ShowTopBarTitle("哪疼点哪-AI自诊");
    }

    public void setCanUse()
    {
        // Must run after the model has loaded, because modelroot_dguide is the model loader's root
        // name and InitHotAreaStat needs both roots set here.
        modelroot = GameObject.Find("modelroot_dguide").transform;
        colliderroot = SearchObject.FindChild(modelroot.transform, "collider");
        
        InitHotAreaStat();
        canUse = true;
        MyLog.log.DebugFormat("热区选择模型初始化完毕！");
    }

    void registEvents()
    {
        //模型碰撞点击成功消息
        var handler = MessageManager.getInstance().Subscribe<ModelHitSuccessMessage>(OnModelHitSucess);
        messageHandlers.Add(handler);
    }

    void InitHotAreaStat()
    {

        // Expects a tree node named body; only its direct children form the first level.
        var root = SearchObject.FindChild(XmindRoot, "body");
        StringBuilder sb = new StringBuilder();
        sb.Append(":");
        foreach (Transform node in root)
        {
            if(node.name == MainPartExcept)
            {
                continue;
            }
            sb.Append(node.name).Append(":");
        }
        firstLevelNames = sb.ToString();

        MyLog.log.DebugFormat("第一级区域选择对象名称列表：{0}", firstLevelNames); 

        //调整碰撞体索引
        var colliderObjs = SearchObject.FindChild(modelroot, "collider").GetComponentsInChildren<MeshFilter>();
        foreach (var meshfilter in colliderObjs)
        {
            // Back runs this again; each collider keeps a single blink.
            if (meshfilter.GetComponent<BodyColliderBlink>() == null)
                meshfilter.gameObject.AddComponent<BodyColliderBlink>();
        }

        // Walks the whole collider tree and enables renderer and collider only on objects whose
        // names are first-level names.
        hideChildrenCollider(colliderroot);
   
    }


    private void hideNode(GameObject obj,bool enable)
    {
        if (obj.GetComponent<MeshRenderer>() != null)
            obj.GetComponent<MeshRenderer>().enabled = enable;
        if (obj.GetComponent<MeshCollider>() != null)
            obj.GetComponent<MeshCollider>().enabled = enable;
    }

    private void hideSpecify(bool enable)
    {
    }

    void hideChildrenCollider(Transform trans)
    {
        // The colon framing avoids partial matches: with ":Arm:" stored, a node named Ar is still
        // hidden.
        if (!firstLevelNames.Contains(":"+ trans.name + ":"))
        {
            hideNode(trans.gameObject, false);
        }
        else
        {
            hideNode(trans.gameObject, true);
        }    
        foreach (Transform node in trans)
        {
            hideChildrenCollider(node);
        }
    }

    void showSubColliders(List<string> childnames)
    {
        foreach (var name in childnames)
        {
            var colliderNode = SearchObject.FindChild(colliderroot, name);
            // Names without a matching collider are skipped.
            if(colliderNode != null)
            {
                hideNode(colliderNode.gameObject, true);
            }
        }
        MyLog.log.DebugFormat("显示类型为2的子一级的模型(showSubColliders)");
    }

    void showSubColliderListUI(Transform targetTrans)
    {
        StringBuilder Childresult = new StringBuilder();
        foreach (Transform child in targetTrans)
        {
            Childresult.Append(child.name).Append(",");
        }
        MyLog.log.DebugFormat("显示在左侧列表的内容{0}", Childresult.ToString());
    }

    void showCategoryListUI(Transform targetTrans)
    {
        StringBuilder Childresult = new StringBuilder();
        foreach (Transform child in targetTrans)
        {
            Childresult.Append(child.name).Append(",");
        }
        MyLog.log.DebugFormat("显示在右侧列表的内容{0}", Childresult.ToString());
    }

    void showAbNormalListUI(Transform targetTrans)
    {
        StringBuilder Childresult = new StringBuilder();
        foreach (Transform child in targetTrans)
        {
            Childresult.Append(child.name).Append(",");
        }
        MyLog.log.DebugFormat("显示在右侧疾病列表的内容{0}", Childresult.ToString());
    }

    private void OnModelHitSucess(ModelHitSuccessMessage message)
    {
        string nodename = message.HitTarget.name;
        MyLog.log.DebugFormat("点击了碰撞体:{0}", nodename);
        //通过碰撞查找脑图
        var mindtrans = SearchObject.FindChild(XmindRoot, nodename);
        // A leaf node leads to no camera move and no navigation.
        if (mindtrans.childCount > 0)
        {
            //摄像机移动节点
            MoveCamera(nodename);
            //摄像机移动结束
           
            string AllChildren;
            StringBuilder Childresult = new StringBuilder();
            List<string> Childstringlist = new List<string>();
            foreach (Transform child in mindtrans)
            {
                Childstringlist.Add(child.name);
                Childresult.Append(child.name).Append(",");
            }
            AllChildren = Childresult.ToString();
            if(Childstringlist.Count > 0)
            {
                Setting.clearHighlight();
                // The first child's type alone decides the branch for all the children.
                GuideNodeType childType = mindtrans.GetChild(0).GetComponent<DGuideTreeNodeProperties>().guideNodeType;
                DGuideTreeNodeProperties prop = mindtrans.GetComponent<DGuideTreeNodeProperties>();
                DGuideTreeNodeProperties parentProp = mindtrans.parent.GetComponent<DGuideTreeNodeProperties>();
                if (childType == GuideNodeType.ModelSelect)
                {
                    MessageManager.getInstance().Publish(new DGuideScendLevelUIShowMessage(this, message, DGuideUILevel.Second));
                    showSubColliders(Childstringlist);
                    showSubColliderListUI(mindtrans);
                    if(prop != null)
                    {
                        ToPrimaryAPI.ShowTopBarTitle(prop.title);
                    }
                    // After the children are shown, the clicked collider's own level is disabled,
                    // which takes in every direct child of its parent, including itself.
                    hideCurLevelNodes(SearchObject.FindChild(colliderroot,nodename).parent);
                    hideSpecify(false);
                    currentSelectLevel = 1;
                }
                else if(childType == GuideNodeType.UISelect)
                {
                    showCategoryListUI(mindtrans);
                    if (prop != null)
                    {
                        ToPrimaryAPI.ShowTopBarTitle(prop.title);
                    }
                    // Reports "parentNote:nodeNote" to the host app; a node without properties
                    // gives an empty note.
                    ToPrimaryAPI.OnDguidBodyClick((parentProp != null ? parentProp.note : "") + ":" + (prop != null ? prop.note : ""));
                    currentSelectLevel = 1;
                }
                else if (childType == GuideNodeType.Abnormal)
                {
                    showAbNormalListUI(mindtrans);
                    if (prop != null)
                    {
                        ToPrimaryAPI.ShowTopBarTitle(prop.title);
                    }
                    ToPrimaryAPI.OnDguidBodyClick((parentProp != null ? parentProp.note : "") + ":" + (prop != null ? prop.note : ""));
                    var nodenames = new List<string>();
                    nodenames.Add( message.HitTarget.name );
                    //查找模型树精确到的各个节点
                    //异常情况
                    currentSelectLevel = 1;
                }
            }
        }
    }

    
    private void MoveCamera(string targetName)
    {
        // The target is the child of the model's mark object that has the clicked name; if there
        // is none, the camera stays where it is.
        var markroot = SearchObject.FindChild(modelroot, "mark");
        //查找对应模型树节点
        var targetmark = SearchObject.FindChild(markroot, targetName);
        if (targetmark != null)
        {
            MyLog.log.Debug("目标点名称：" + targetmark);

            MessageManager.getInstance().Publish(new MoveCameraMessage(this
                , targetmark.transform.position, 1f, targetmark.transform.rotation));
        }
    }

    void hideCurLevelNodes(Transform parent)
    {
        foreach (Transform node in parent)
        {
            // Only direct children are hidden, and only their own renderer and collider
            // components.
            hideNode(node.gameObject, false);
        }
    }
}
