/// <summary>
/// Kind of pedia viewer; its name is the pedia scene's context key.
/// </summary>
public enum PediaType
{
    AtlasPedia,
    ZhongYiPedia,
    FullBodyPedia,
}
