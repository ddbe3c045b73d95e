/*
 * Disposable contract with two calls that take no arguments: HidePart and doOtherModelEffect.
 */
using System;

public interface IOtherModelEffectManager : IDisposable
{
    void HidePart();
    void doOtherModelEffect();
}
