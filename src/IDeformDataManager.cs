/*
 * Disposable contract with one call, checkAndPrepareData, which takes a DeformDataParameter.
 */
using System;

public interface IDeformDataManager : IDisposable
{
    void checkAndPrepareData(DeformDataParameter parm);
}
