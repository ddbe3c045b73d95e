/*
 * Turns MoveCameraMessage events from the shared messenger into calls on the CameraManager
 * component of the main camera. init subscribes the handler and keeps its subscription token, and
 * Dispose releases the stored tokens. OnMoveCamera picks exactly one action per message: reset is
 * checked first, then a nonzero distance chooses initial placement or focus, and any other message
 * goes to the control toggles.
 */
using Loxodon.Framework.Messaging;
using System.Collections.Generic;
using UnityEngine;
using System;
using Loxodon.Log;

public interface ICameraMessageManager
{
    void init();
}

public class CameraMessageManager : ICameraMessageManager, IDisposable
{
    List<IDisposable> messageHandlers = new List<IDisposable>();
    public void init()
    {
        registMessagers();
    }

    void registMessagers()
    {
        var hd = MessageManager.getInstance().Subscribe<MoveCameraMessage>(OnMoveCamera);
        messageHandlers.Add(hd);
    }

    void OnMoveCamera(MoveCameraMessage message)
    {
        if(message.m_IsReset)
        {
            Camera.main.GetComponent<CameraManager>().ResetCamera();
            return;
        }
        // A distance of zero marks a message that carries only control flags, so it goes to
        // ControllSwitch. Any other value is a target distance for the camera.
        if (message.m_newDistance != 0)
        {
            if (message.m_InitCamera)
            {
                Camera.main.GetComponent<CameraManager>().InitialCamera(message.m_focusPosition, message.m_newDistance, message.m_Near, message.m_Far, message.m_rotation);
                return;
            }
            Camera.main.GetComponent<CameraManager>().FocusPart(message.m_focusPosition, message.m_newDistance, message.m_Near, message.m_Far, message.m_rotation);
        }
        else
        {
            Camera.main.GetComponent<CameraManager>().ControllSwitch(message.m_IsRotate, message.m_IsScale, message.m_IsMove, message.m_IsVertic);
        }
    }

    public void Dispose()
    {
        foreach (var handler in messageHandlers)
        {
            handler.Dispose();
        }
    }
}
