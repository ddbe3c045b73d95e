/*
 * A message with no payload, published once the model finishes loading.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class HighBloodModelLoadCompleteMessage : MessageBase
{
    public HighBloodModelLoadCompleteMessage(object sender) : base(sender)
    {
    }
}
