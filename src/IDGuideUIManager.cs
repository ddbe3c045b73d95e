using System;

/// <summary>
/// Disposable contract with init and updateProgress, which takes a step name and a float.
/// </summary>
public interface IDGuideUIManager : IDisposable
{
    void init();
    void updateProgress(string stepName, float p);
}
