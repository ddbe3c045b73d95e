/// <summary>
/// Contract with one call, loadIndvidualModelFromAB, which takes no arguments.
/// </summary>
public interface IHighbloodModelLoader
{
    void loadIndvidualModelFromAB();
}
