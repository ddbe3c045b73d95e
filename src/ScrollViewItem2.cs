/*
 * Plain list button for the second-level view, built from the SimpleButton prefab. Its click only
 * logs, and the callback is just handed on to the base item.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewItem2 : BaseScrollViewItem
{
    private string itemPath;

    public ScrollViewItem2(Transform parent, Transform rootNode, Action callback) : base(parent, rootNode, callback)
    {
        ItemPath = "Prefeb/UI/PainUI/SimpleButton";

        Create();
    }

    protected override string ItemPath { get => itemPath; set => itemPath = value; }

    public override void Regist()
    {
        Item.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            OnItem2Click();
        });
    }

    private void OnItem2Click()
    {
        MyLog.log.Debug("OnItem2Click");
    }
}
