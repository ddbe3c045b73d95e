using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 2D-UI面板基类，在三层父物体上的一层类，因为存在ui面板层级的说法，因此将其制作为一种模板类型，
/// 为了防止下层面板之间ui层级的冲突
/// </summary>
public abstract class UI2DBase_M : UI2DBase
{
    /// <summary>
    /// 父节点名称定义,在此处固定层级，对应Canves下的某个父物体
    /// </summary>
    /// <returns></returns>
    protected override string getUIParent()
    {
        // Main-screen buttons share layer 0. A system click hides this whole layer.
        return "Main_UILayer_0";
    }
}
