/// <summary>
/// Data source of the blood-pressure scene: type 0 real data, otherwise fake data.
/// </summary>
public enum WorkMode_Blood
{
    RealData,
    FakeData,
}
