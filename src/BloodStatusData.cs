/*
 * Holds one parsed reply: goal and current pressure as (x, y) pairs, and whether the user has a
 * value.
 */
using UnityEngine;

public class BloodStatusData
{
    public Vector2 goalValue { get; set; }
    public Vector2 currValue { get; set; }

    public bool hasValue { get; set; }

    public override string ToString()
    {
        return string.Format("goalValue{0},currValue{1},hasValue{2}", goalValue, currValue, hasValue);
    }
}
