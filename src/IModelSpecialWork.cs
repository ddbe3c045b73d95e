/// <summary>
/// Extra work on a model part while deform data is applied (hair, for one).
/// </summary>
public interface IModelSpecialWork
{
    bool isNeedDoSpecial(object name);
    void doSpecialWork(params object[] data);
    void doFinalWork();
}
