/*
 * Message published when the time machine asset bundle download completes; it carries only its
 * sender.
 */
using Loxodon.Framework.Messaging;


public class TimeMachineABCompleteMessage : MessageBase
{
    public TimeMachineABCompleteMessage(object sender) : base(sender)
    {
    }
}
