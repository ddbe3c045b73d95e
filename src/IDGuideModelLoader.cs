/// <summary>
/// Contract with one call, loadIndvidualModelFromAB, the same shape as IHighSugerModelLoader.
/// </summary>
public interface IDGuideModelLoader
{
    void loadIndvidualModelFromAB();
}
