/*
 * Disposable contract with init, ResetSceneState and a settable DGuideSceneFinish flag.
 */
using System;

public interface IDGuideFlowControl : IDisposable
{
    bool DGuideSceneFinish { get; set; }
    void ResetSceneState();
    void init();
}
