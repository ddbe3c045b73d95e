/// <summary>
/// Same shape as IHighSugerABDownloader: getFullPath and startLoadCommonAB, with no Gender.
/// </summary>
public interface IHighbloodABDownloader
{
    string getFullPath();
    void startLoadCommonAB();
}
