/*
 * Disposable contract for the glucose scene's 2D UI: init, progress by step or message, the sugar
 * bar and its value, and icon detail by title.
 */
using Loxodon.Framework.Messaging;
using System;

public interface IHighSugerUI2DManager : IDisposable
{
    void init();
    void setHighSugerBarValue(float val);
    void showIconDetail(string _title);
    void showSugerBarUI();
    void updateProgress(string stepName, float p);
    void updateTotalProgress(MessageBase message);
}
