using System;

/// <summary>
/// Tap and double-tap handling on the pedia models.
/// </summary>
public interface IModelOperation : IDisposable
{
    void init();
}
