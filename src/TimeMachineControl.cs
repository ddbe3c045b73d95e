/*
 * A registered service whose init and Dispose are both empty.
 */
using System;
using UnityEngine;
 

public class TimeMachineControl : MonoBehaviour,ITimeMachineControl,IDisposable
{
    
    public void Dispose()
    {
     
    }

    public void init()
    {
        
    }
}
