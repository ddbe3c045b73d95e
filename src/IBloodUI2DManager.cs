/*
 * Disposable contract with init and progress updates, either per named step or from a MessageBase.
 */
using Loxodon.Framework.Messaging;
using System;

public interface IBloodUI2DManager : IDisposable
{
    void init();
    void updateProgress(string stepName, float p);
    void updateTotalProgress(MessageBase message);
}
