/// <summary>
/// Kind of a pain-guide tree node, from its markers.
/// </summary>
public enum GuideNodeType
{
    NOT_GIVEN,
    Root,
    ModelSelect,
    UISelect,
    Abnormal,
    StartPoint,
}
