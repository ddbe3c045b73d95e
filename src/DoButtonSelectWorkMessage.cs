/*
 * A message that carries the bloodShowType chosen by a button press on the status panel.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class DoButtonSelectWorkMessage : MessageBase
{
    public bloodShowType type;

    public DoButtonSelectWorkMessage(object sender, bloodShowType _type) : base(sender)
    {
        type = _type;
    }
}
