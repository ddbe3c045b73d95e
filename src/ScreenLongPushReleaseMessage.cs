using Loxodon.Framework.Messaging;
using UnityEngine;

/// <summary>
/// A screen gesture from InputManager, with its screen position.
/// </summary>
public class ScreenLongPushReleaseMessage : MessageBase
{
    public Vector3 Position { get; }

    public ScreenLongPushReleaseMessage(object sender, Vector3 pos) : base(sender)
    {
        Position = pos;
    }
}
