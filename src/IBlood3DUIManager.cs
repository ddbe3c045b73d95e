/*
 * Disposable contract with a CameraLevel property and calls to show 3D buttons and toggle XueYe.
 */
using System;

public interface IBlood3DUIManager : IDisposable
{
    int CameraLevel { get; set; }
    void init();
    void showAll3DButtons();
    void toggleXueYeActive(bool isActive);
}
