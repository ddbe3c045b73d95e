/*
 * Disposable contract whose only member besides Dispose is init.
 */
using System;

public interface IBloodPressureControl : IDisposable
{
    void init();
}
