/*
 * A message that carries a slider's pointer target and an isRelease flag, which defaults to false
 * for presses.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class SliderHandlePointerEventMessage : MessageBase
{
    public GameObject target;

    public bool isRelease;

    public SliderHandlePointerEventMessage(object sender, GameObject _target, bool _isRelease = false) : base(sender)
    {
        this.target = _target;
        this.isRelease = _isRelease;
    }
}
