/*
 * Disposable contract with createSystemIcon, update3DIconStat and showAllSysIcon, which takes an
 * enable flag.
 */
using System;

public interface ISystemIconManager : IDisposable
{
    void createSystemIcon();
    void showAllSysIcon(bool isEnable);
    void update3DIconStat();
}
