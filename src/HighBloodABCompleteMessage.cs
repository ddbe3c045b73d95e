/*
 * A message with no payload, published once the bundle download completes.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class HighBloodABCompleteMessage : MessageBase
{
    public HighBloodABCompleteMessage(object sender) : base(sender)
    {
    }
}
