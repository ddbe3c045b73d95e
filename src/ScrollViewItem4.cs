/*
 * Fourth-level list button built from the Level4Button prefab. Clicking it sends its text to
 * native code and then runs the owner's callback. A ButtonEventHandler added to the button tints
 * the text while it is pressed and turns it white again on release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewItem4 : BaseScrollViewItem
{
    private string itemPath;

    public ScrollViewItem4(Transform parent, Transform rootNode, Action callback) : base(parent, rootNode, callback)
    {
        ItemPath = "Prefeb/UI/PainUI/Level4Button";
        Create();
    }

    protected override string ItemPath { get => itemPath; set => itemPath = value; }

    public override void Regist()
    {
        var btn = Item.GetComponentInChildren<Button>();
        btn.onClick.AddListener(() =>
        {
            OnItem4Click();
        });
        var e = btn.gameObject.AddComponent<ButtonEventHandler>();
        e.ButtonUp = OnItemPointerUp;
        e.ButtonDown = OnItemPointerDown;
    }

    private void OnItem4Click()
    {
        MyLog.log.Debug("OnItem4Click,调用原生方法");

        //在这里发送跳转原生请求
        ToPrimaryAPI.SendAdaData(ButtonText);

        // FouthLevelUI passes its close method here, so that list closes after the request is
        // sent; a null callback is skipped.
        Callback?.Invoke();
    }

    public void OnItemPointerUp(PointerEventData eventData)
    {
        Item.GetComponentInChildren<Text>().color = Color.white;
    }

    public void OnItemPointerDown(PointerEventData eventData)
    {
        Color color;
        ColorUtility.TryParseHtmlString("#1289FF", out color);
        Item.GetComponentInChildren<Text>().color = color;
    }
}
