/*
 * Disposable contract that declares no members of its own, so Dispose is its only one.
 */
using System;

public interface ITimeMachineDataWebGet : IDisposable
{
}
