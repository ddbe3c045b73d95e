/*
 * A message that carries two Vector2 values, currValue and goalValue, and a hasValue flag, all set
 * once by the constructor.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class BloodPressureGetEndMessage : MessageBase
{
    public Vector2 currValue;
    public Vector2 goalValue;
    public bool hasValue;

    public BloodPressureGetEndMessage(object sender, Vector2 _currValue, Vector2 _goalValue, bool _hasValue) : base(sender)
    {
        currValue = _currValue;
        goalValue = _goalValue;
        hasValue = _hasValue;
    }
}
