/*
 * Second-level side panel. On show, it lists as ScrollViewItem2 buttons the children of
 * ParentDataTrs that suit the current user's gender, and the tab button slides the panel in and
 * out. Closing destroys the listed buttons, so the next show starts from an empty list.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第二级中心UI界面
/// </summary>
public class SecondLevelUI : UI2DBase_DGuid
{
    private Button TabBtn;
    /// <summary>
    /// Decides the direction of the next tab click: false moves the panel to local x = -188, true
    /// moves it back to 0.
    /// </summary>
    private bool Open = false;

    protected override string getName()
    {
        return "SecondLevelUI";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/SecondLevelUI";
    }

    protected override void OnClose(GameObject root)
    {
        Transform content = SearchObject.FindChild(root.transform, "Content");
        //清空子节点
        for (int i = 0; i < content.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop runs.
            GameObject.Destroy(content.GetChild(i).gameObject);
        }
    }

    protected override void OnShow(GameObject root)
    {
        var userInfo = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();

        Transform content = root.transform.Find("ScrollView/Viewport/Content");
        if (content != null)
        {
            //从第二级的子元素开始
            for (int i = 0; i < ParentDataTrs.childCount; i++)
            {
                // Male users see every node except female-only ones; Female users see every node
                // except male-only ones. Any other gender gets no items.
                if (userInfo.Gender == Gender.Male && ParentDataTrs.GetChild(i).GetComponent<DGuideTreeNodeProperties>().sex != GuideNodeSex.Female)
                {
                    // Each item receives the tab toggle as its callback.
                    new ScrollViewItem2(content, ParentDataTrs.GetChild(i), OnTabBtnClick);
                }
                else if (userInfo.Gender == Gender.Female && ParentDataTrs.GetChild(i).GetComponent<DGuideTreeNodeProperties>().sex != GuideNodeSex.Male)
                {
                    new ScrollViewItem2(content, ParentDataTrs.GetChild(i), OnTabBtnClick);
                }
            }
        }
        else
        {
            MyLog.log.Debug("SecondLevelUI/Content: 未找到");
        }

    }

    protected override void registEvent(GameObject root)
    {
        TabBtn = root.transform.Find("ScrollView/tab").GetComponent<Button>();

        TabBtn.onClick.AddListener(() =>
        {
            OnTabBtnClick();
        });
    }

    /// <summary>
    /// 点击Tab按钮调用这个方法
    /// </summary>
    private void OnTabBtnClick()
    {
        MyLog.log.Debug("OnTabBtnClick");
        RectTransform rect = rootNode.GetComponent<RectTransform>();
        // Each click tweens the panel's local x over one second with DOTween and swaps the tab
        // sprite, and Open flips after the move starts. Example: on the first click Open is false,
        // so the panel moves to -188 and shows the TabBack sprite.
        if (Open)
        {
            rect.DOLocalMoveX(0, 1);
            TabBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/PainUI/TabFront"); ;
        }
        else
        {
            rect.DOLocalMoveX(-188, 1);
            TabBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/PainUI/TabBack"); ;
        }
        Open = !Open;
    }
}
