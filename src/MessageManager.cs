using System.Collections.Generic;
using Loxodon.Framework.Messaging;

/// <summary>
/// The default messenger, and one messenger per scene type that the scene's loader releases on unload.
/// </summary>
public static class MessageManager
{
    static Dictionary<MessagerType, Messenger> messengers = new Dictionary<MessagerType, Messenger>();

    public static Messenger getInstance()
    {
        return Messenger.Default;
    }

    public static Messenger getInstance(MessagerType type)
    {
        if (!messengers.ContainsKey(type))
        {
            messengers[type] = new Messenger();
        }
        return messengers[type];
    }

    /// <summary>
    /// Drops the messenger and its subscribers; the next getInstance(type) gives a fresh one.
    /// </summary>
    public static void release(MessagerType type)
    {
        messengers.Remove(type);
    }
}
