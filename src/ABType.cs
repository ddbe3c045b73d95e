/// <summary>
/// Category of a pedia bundle, by its code: "01" models, "02" arts, "03" acupoints.
/// </summary>
public enum ABType
{
    Models,
    Arts,
    ZhongYi,
}
