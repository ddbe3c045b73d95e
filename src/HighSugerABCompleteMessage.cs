/*
 * A message that carries only its sender; subscribers react to its type alone.
 */
using Loxodon.Framework.Messaging;


public class HighSugerABCompleteMessage:MessageBase
{
    public HighSugerABCompleteMessage(object sender) : base(sender)
    {
    }
}
