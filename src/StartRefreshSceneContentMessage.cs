/*
 * Adds nothing to MessageBase; three scene loaders publish it and pass themselves as sender.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class StartRefreshSceneContentMessage:MessageBase
{
    public StartRefreshSceneContentMessage(object sender):base(sender)
    {

    }
}
