/*
 * Disposable contract with init and a settable LoadSceneFinish flag.
 */
using System;

public interface IDiseasePlayerFlowController : IDisposable
{
    bool LoadSceneFinish { get; set; }
    void init();
}
