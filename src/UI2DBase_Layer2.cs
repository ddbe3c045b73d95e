using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2D-UI面板基类，在三层父物体上的一层类，因为存在ui面板层级的说法，因此将其制作为一种模板类型，
/// 为了防止下层面板之间ui层级的冲突
/// </summary>
public abstract class UI2DBase_Layer2 : UI2DBase
{
    /// <summary>
    /// 父节点名称定义,在此处固定层级，对应Canves下的某个父物体
    /// </summary>
    /// <returns></returns>
    protected override string getUIParent()
    {
        // Layer 2 is used for panels that must draw over the layer 0 main buttons.
        return "Main_UILayer_2";
    }
}
