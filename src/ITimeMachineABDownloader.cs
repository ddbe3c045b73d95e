/// <summary>
/// Same shape as IHighSugerABDownloader: getFullPath and startLoadCommonAB, with no Gender.
/// </summary>
public interface ITimeMachineABDownloader
{
    string getFullPath();
    void startLoadCommonAB();
}
