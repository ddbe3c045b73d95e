/*
 * Static helpers that store a Context under one shared key and resolve services from its
 * container, so any class can reach TimeMachinePlayer modules without holding the context.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using UnityEngine;
public class ContextToolsForTimeMachinePlayer
{
    public static string contextKey = "TimeMachinePlayer";
    public static void AddContext(Context context)
    {
        Context.AddContext(ContextToolsForTimeMachinePlayer.contextKey, context);
    }
    public static Context getContext()
    {
        return Context.GetContext(ContextToolsForTimeMachinePlayer.contextKey);
    }

    public static T getModule<T>()
    {
        return getContext().GetContainer().Resolve<T>();
    }

}
