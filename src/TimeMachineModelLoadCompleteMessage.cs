/*
 * Message the model loader publishes once the model is loaded from the asset bundle; it carries
 * only its sender.
 */
using Loxodon.Framework.Messaging;


public class TimeMachineModelLoadCompleteMessage:MessageBase
{
	public TimeMachineModelLoadCompleteMessage(object sender) : base(sender)
    {
    }
}
