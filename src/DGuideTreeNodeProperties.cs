/*
 * Per-node data filled from the mind-map JSON; each field stays empty or NOT_GIVEN until parsing
 * sets it.
 */
using UnityEngine;

/// <summary>
/// GuideNode的属性
/// </summary>
public class DGuideTreeNodeProperties : MonoBehaviour
{
    public string title = "";
    public string note = "";
    public GuideNodeType guideNodeType = GuideNodeType.NOT_GIVEN;
    public GuideContentShowMethod showmethod = GuideContentShowMethod.NOT_GIVEN;

    public GuideNodeSex sex = GuideNodeSex.NOT_GIVEN;

}
