/// <summary>
/// Contract with getFullPath, setGender and startLoadCommonAB; unlike IHighSugerABDownloader, it
/// takes a Gender.
/// </summary>
public interface IDGuideABDownloader
{
    string getFullPath();
    void setGender(Gender gen);
    void startLoadCommonAB();
}
