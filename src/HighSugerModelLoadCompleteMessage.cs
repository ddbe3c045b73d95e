/*
 * A message that carries only its sender; its type alone is the signal to subscribers.
 */
using Loxodon.Framework.Messaging;

public class HighSugerModelLoadCompleteMessage: MessageBase
{
    public HighSugerModelLoadCompleteMessage(object sender) : base(sender)
    {
    }
}
