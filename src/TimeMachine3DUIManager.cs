/*
 * A service whose init only writes a debug log line and whose Dispose is empty.
 */
using System;
using UnityEngine;

public class TimeMachine3DUIManager : MonoBehaviour, ITimeMachine3DUIManager, IDisposable
{
    public void Dispose()
    {
       
    }

    public void init()
    {
        MyLog.log.Debug("初始化时光机3DUI");
    }
}
