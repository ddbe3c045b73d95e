/// <summary>
/// Data source of the glucose scene: type 0 real data, otherwise fake data.
/// </summary>
public enum WorkMode_HighSuger
{
    RealData,
    FakeData,
}
