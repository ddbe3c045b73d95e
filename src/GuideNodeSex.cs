/// <summary>
/// Sex a pain-guide node applies to; Male and Female match Gender's values.
/// </summary>
public enum GuideNodeSex
{
    Male,
    Female,
    NOT_GIVEN,
}
