/*
 * Disposable contract with init, setCanUse, doBackBtn and getCurrentLeve, which returns an int.
 */
using System;

public interface IHotAreaModelManager : IDisposable
{
    void doBackBtn();
    int getCurrentLeve();
    void init();
    void setCanUse();
}
