/*
 * Disposable contract with one call, webGetBloodStatus, which takes no arguments.
 */
using System;

public interface IBloodDataWebGet : IDisposable
{
    void webGetBloodStatus();
}
