using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2D-UI面板基类
/// </summary>
public abstract class UI2DBase_Disease : UI2DBase
{
    /// <summary>
    /// 父节点名称定义
    /// </summary>
    /// <returns></returns>
    protected override string getUIParent()
    {
       // Disease panels sit on layer 1, between the main buttons and the layer 2 panels.
       return "Main_UILayer_1";
    }
}
