/// <summary>
/// The blood scene's views: blood pressure, blood, vessels.
/// </summary>
public enum bloodShowType
{
    xueya,
    xueye,
    xueguan,
}
