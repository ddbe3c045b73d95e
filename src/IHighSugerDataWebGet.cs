/*
 * Same shape as IBloodDataWebGet: disposable, with only webGetBloodStatus.
 */
using System;

public interface IHighSugerDataWebGet : IDisposable
{
    void webGetBloodStatus();
}
