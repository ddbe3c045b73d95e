/*
 * Builds one list entry from a prefab. The constructor caches the node's properties, and Create
 * instantiates the subclass's prefab under the content parent, labels it and then calls the
 * subclass's Regist hook. Close destroys that instance, so it only has an effect after Create has
 * set Item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseScrollViewItem
{
    protected DGuideTreeNodeProperties Propertie;
    protected Transform ParentContent;
    protected Transform RootNode;

    protected GameObject Item;
    protected abstract string ItemPath { get; set; }
    protected string ButtonText;
    protected Action Callback;

    private DGuideTreeNodeProperties properties;

    public BaseScrollViewItem(Transform parent, Transform rootNode,Action callback = null)
    {
        this.RootNode = rootNode;
        // rootNode must carry a DGuideTreeNodeProperties component, because Create reads the title
        // and flags from it.
        this.Propertie = rootNode.GetComponent<DGuideTreeNodeProperties>();
        this.ParentContent = parent;
        this.Callback = callback;
    }

    public void Create()
    {
        GameObject prefab = Resources.Load<GameObject>(ItemPath);
        Item = GameObject.Instantiate(prefab, ParentContent);
        var tmpBTNContent = Propertie.title;
        if (this.Propertie.showmethod == GuideContentShowMethod.SelfOnly
            && this.Propertie.guideNodeType == GuideNodeType.Abnormal)
        {
            // A SelfOnly Abnormal node gets its parent's title as a prefix; for example, parent
            // "Head" with title "Ache" gives "HeadAche".
            tmpBTNContent = this.RootNode.parent.GetComponent<DGuideTreeNodeProperties>().title + this.Propertie.title;
        }
        Item.GetComponentInChildren<Text>().text = tmpBTNContent;
        ButtonText = tmpBTNContent;
        Regist();
    }

    public abstract void Regist();

    public void Close()
    {
        GameObject.Destroy(Item);
    }
}
