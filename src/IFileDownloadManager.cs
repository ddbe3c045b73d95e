/// <summary>
/// Contract whose only member is init; it has no Dispose.
/// </summary>
public interface IFileDownloadManager
{
    void init();
}
