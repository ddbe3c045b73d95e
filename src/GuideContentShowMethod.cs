/// <summary>
/// How a pain-guide node shows its content.
/// </summary>
public enum GuideContentShowMethod
{
    NOT_GIVEN,
    ConnetParent,
    SelfOnly,
    OnlyShowLeaf,
}
