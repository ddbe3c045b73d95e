/// <summary>
/// Level of the pain guide's lists.
/// </summary>
public enum DGuideUILevel
{
    First,
    Second,
    Third,
    Fouth,
}
