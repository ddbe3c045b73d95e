/*
 * Keeps one Context under a fixed key and resolves services from its container. AddContext must
 * run before getContext or getModule can find anything.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using UnityEngine;

/// <summary>
/// 哪疼点哪上下文工具
/// </summary>
public class ContextToolsForDiseaseGuide
{
    public static string contextKey = "DiseaseGuide";


    public static void AddContext(Context context)
    {
        Context.AddContext(contextKey, context);
    }

    public static Context getContext()
    {
        return Context.GetContext(contextKey);
    }

    public static T getModule<T>()
    {
        return getContext().GetContainer().Resolve<T>();
    }
}
