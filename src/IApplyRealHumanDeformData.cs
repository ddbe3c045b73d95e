/*
 * Same shape as IApplyDeformDataToModel: disposable, with only startApplyDataLoad.
 */
using System;

public interface IApplyRealHumanDeformData : IDisposable
{
    void startApplyDataLoad();
}
