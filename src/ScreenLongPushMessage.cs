using Loxodon.Framework.Messaging;
using UnityEngine;

/// <summary>
/// A screen gesture from InputManager, with its screen position.
/// </summary>
public class ScreenLongPushMessage : MessageBase
{
    public Vector3 Position { get; }

    public ScreenLongPushMessage(object sender, Vector3 pos) : base(sender)
    {
        Position = pos;
    }
}
