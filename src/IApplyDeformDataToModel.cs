/*
 * Disposable contract with one call, startApplyDataLoad, which takes no arguments.
 */
using System;

public interface IApplyDeformDataToModel : IDisposable
{
    void startApplyDataLoad();
}
