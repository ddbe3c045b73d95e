/// <summary>
/// Contract with one call, loadIndvidualModelFromAB, which takes no arguments.
/// </summary>
public interface ITimeMachineModelLoader
{
    void loadIndvidualModelFromAB();
}
