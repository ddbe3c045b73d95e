/*
 * Same shape as IDiseasePlayerFlowController: init and a settable LoadSceneFinish flag.
 */
using System;

public interface ITimeMachinePlayerFlowController : IDisposable
{
    bool LoadSceneFinish { get; set; }
    void init();
}
