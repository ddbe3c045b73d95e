/*
 * Same shape as IBloodUI2DManager: disposable, with init and progress updates by step or by
 * message.
 */
using Loxodon.Framework.Messaging;
using System;

public interface ITimeMachineUI2DManager : IDisposable
{
    void init();
    void updateProgress(string stepName, float p);
    void updateTotalProgress(MessageBase message);
}
