/*
 * Disposable 2D UI contract: init, progress and background progress by step, shown text, icon UI,
 * screen buttons and closing the progress panel.
 */
using System;

public interface IUI2DManager : IDisposable
{
    void closeProgressPanel();
    void init();
    void setCurrentShowText(string str);
    void showIconUI();
    void showScreenButtons();
    void updateBackgroundProgress(string stepName, float p);
    void updateProgress(string stepName, float p);
}
