/// <summary>
/// The blood scene's info panels: blood pressure, blood, vessels.
/// </summary>
public enum BloodInfoUIType
{
    XUEYA,
    XUEYE,
    XUEGUAN,
}
