/*
 * Third-level list button. Clicking it marks the item as the selected entry among its siblings,
 * opens the fourth-level list for its tree node, and highlights the matching part of the 3D model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ScrollViewItem3 : BaseScrollViewItem
{
    private string itemPath;

    public ScrollViewItem3(Transform parent, Transform rootNode) : base(parent, rootNode, null)
    {
        ItemPath = "Prefeb/UI/PainUI/SimpleButton";

        Create();
    }

    protected override string ItemPath { get => itemPath; set => itemPath = value; }


    public override void Regist()
    {
        Item.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            OnItem3Click();
        });

        // Cached at registration, so a scene object named ModelRenderEffect must already exist
        // when the item is built.
        modelRenderEffect = GameObject.Find("ModelRenderEffect").GetComponent<ModelRenderEffect>();
    }

    private ModelRenderEffect modelRenderEffect;

    public void OnItem3Click()
    {
        MyLog.log.Debug("OnItem3Click");
        Color color;
        ColorUtility.TryParseHtmlString("#1289FF", out color);

        // Resets every sibling to the unselected colours, and the next two lines give this item
        // the inverted colours, leaving it as the selected entry.
        for (int i = 0; i < ParentContent.childCount; i++)
        {
            ParentContent.GetChild(i).Find("back").GetComponent<Image>().color = Color.white;
            ParentContent.GetChild(i).GetComponentInChildren<Text>().color = color;
        }

        Item.GetComponentInChildren<Text>().color = Color.white;
        Item.transform.Find("back").GetComponent<Image>().color = color;

        // The fourth-level list opens before the model lookup, so it appears even when no model
        // part matches.
        new FouthLevelUI() { ParentDataTrs = RootNode }.show();

        var root = GameObject.Find("modelroot_dguide");

        // Searches by the node's own name first, then by its parent's name; if neither is found,
        // nothing is highlighted.
        Transform ModelObj = SearchObject.FindChild(root.transform, Propertie.name);        //直接查找模型名称
        if (ModelObj == null)
        {
            ModelObj = SearchObject.FindChild(root.transform, Propertie.transform.parent.name);         //如果直接查找模型名称找不到，就从父级查找
        }

        if (ModelObj == null)
        {
            return;
        }

        var objectIDs = new List<string>();
        objectIDs.Add(ModelObj.name);

        modelRenderEffect.highlightModels(objectIDs.ToArray());
    }
}
