using Loxodon.Framework.Messaging;
using UnityEngine;

/// <summary>
/// A screen gesture from InputManager, with its screen position.
/// </summary>
public class ScreenClickReleaseMessage : MessageBase
{
    public Vector3 Position { get; }

    public ScreenClickReleaseMessage(object sender, Vector3 pos) : base(sender)
    {
        Position = pos;
    }
}
