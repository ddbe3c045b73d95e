/*
 * Disposable contract whose only member besides Dispose is init.
 */
using System;

public interface ITimeMachine3DUIManager : IDisposable
{
    void init();
}
