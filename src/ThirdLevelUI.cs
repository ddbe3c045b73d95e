/*
 * Third-level list. On show, it removes any object named FouthLevelUI, empties its list and builds
 * ScrollViewItem3 buttons from the children of ParentDataTrs, clicking one automatically when it
 * is the only child.
 */
using UnityEngine;

/// <summary>
/// 第三级中心UI界面
/// </summary>
public class ThirdLevelUI : UI2DBase_DGuid
{
    protected override string getName()
    {
        return "ThirdLevelUI";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/ThirdLevelUI";
    }

    protected override void OnClose(GameObject root)
    {
    }

    /// <summary>
    /// 当第三级中心UI显示时会自动调用这个方法
    /// </summary>
    /// <param name="root">本窗口的物体</param>
    protected override void OnShow(GameObject root)
    {
        GameObject.Destroy(GameObject.Find("FouthLevelUI"));
        Transform content = root.transform.Find("ScrollView/Viewport/Content");
        ClearItem(content);
        //添加按钮
        //从第三级别的子元素开始，第三级a应该是空，因此从第三级b1开始创建按钮,普通结点单独创建,异常结点-没哪疼点，根据模型位置创建
        //！！！第四级的数据也在这里创建

        for (int i = 0; i < ParentDataTrs.childCount; i++)
        {
            var properties = ParentDataTrs.GetChild(i).GetComponent<DGuideTreeNodeProperties>();
            if (properties.guideNodeType == GuideNodeType.UISelect)
            {
                var newitem = new ScrollViewItem3(content, ParentDataTrs.GetChild(i));
                //只有一个按钮时，自动点击它
                if (ParentDataTrs.childCount == 1)
                {
                    // With a single UISelect child, the item is clicked at once, which opens its
                    // fourth-level list and highlights its model part.
                    newitem.OnItem3Click();
                }
            }
            //异常结点-没哪疼点，根据模型位置创建第四级
            else if (properties.guideNodeType == GuideNodeType.Abnormal)
            {
                // An Abnormal child makes one item for the parent node itself and clicks it, so
                // the fourth-level list shows the parent's Abnormal children. The return then
                // stops building. Example: children [UISelect, Abnormal, UISelect] give two items,
                // and the third child gets none.
                var newitem = new ScrollViewItem3(content, ParentDataTrs);
                newitem.OnItem3Click();
                return;
            }

        }
    }

    protected override void registEvent(GameObject root)
    {
    }
}
