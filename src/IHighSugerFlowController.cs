/*
 * Same shape as IDiseasePlayerFlowController: init and a settable LoadSceneFinish flag.
 */
using System;

public interface IHighSugerFlowController : IDisposable
{
    bool LoadSceneFinish { get; set; }
    void init();
}
