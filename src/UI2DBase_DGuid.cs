using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2D-UI面板基类
/// </summary>
public abstract class UI2DBase_DGuid : UI2DBase
{
    /// <summary>
    /// 定义获取文字数据的节点
    /// </summary>
    public Transform ParentDataTrs;

    /// <summary>
    /// 定义子面板的显示位置
    /// </summary>
    /// <returns></returns>
    protected override string getUIParent()
    {
        // Panels of this kind attach under this named layer. The scene must contain it.
        return "DGuide_Layer_Top";
    }

    /// <summary>
    /// 定义清理子面板Content里面的方法
    /// </summary>
    /// <param name="content"></param>
    protected void ClearItem(Transform content)
    {
        List<BaseScrollViewItem> list = new List<BaseScrollViewItem>();
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child is visited.
        for (int i = 0; i < content.childCount; i++)
        {
            GameObject.Destroy(content.GetChild(i).gameObject);
        }
    }
}
