/*
 * Disposable contract with init, initWhenRestart and a settable IndividualSceneFinish flag.
 */
using System;

public interface IMainFlowController : IDisposable
{
    bool IndividualSceneFinish { get; set; }
    void init();
    void initWhenRestart();
}
