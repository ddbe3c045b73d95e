/*
 * Fourth-level list. On show it empties the scroll content and adds a ScrollViewItem4 button for
 * each child of ParentDataTrs whose node type is Abnormal. It passes close as the callback, so
 * clicking a button sends the button's text to native code and then closes this view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第四级中心UI界面
/// </summary>
public class FouthLevelUI : UI2DBase_DGuid
{
    protected override string getName()
    {
        return "FouthLevelUI";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/FouthLevelUI";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        Transform content = root.transform.Find("ScrollView/Viewport/Content");
        ClearItem(content);
        for (int i = 0; i < ParentDataTrs.childCount; i++)
        {
            // Every child is expected to carry DGuideTreeNodeProperties; a child without it makes
            // this line throw.
            var nodeType = ParentDataTrs.GetChild(i).GetComponent<DGuideTreeNodeProperties>().guideNodeType;
            if (nodeType == GuideNodeType.Abnormal)
            {
                new ScrollViewItem4(content, ParentDataTrs.GetChild(i), close);
            }
        }
    }

    protected override void registEvent(GameObject root)
    {
    }
}
