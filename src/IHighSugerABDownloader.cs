/// <summary>
/// Contract with getFullPath and startLoadCommonAB, without the Gender setter of
/// IDGuideABDownloader.
/// </summary>
public interface IHighSugerABDownloader
{
    string getFullPath();
    void startLoadCommonAB();
}
