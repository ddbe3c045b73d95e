/*
 * A registered service whose status request method and Dispose are both empty.
 */
using System;
using UnityEngine;
using Loxodon.Framework.Messaging;


public class TimeMachineDataWebGet : MonoBehaviour, ITimeMachineDataWebGet, IDisposable
{
    
    public void Dispose()
    {
        
    }
    public void webGetTimeMachineStatus()
    {
      
    }
}
