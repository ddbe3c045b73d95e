/*
 * Static helpers that register the disease-player Context under the fixed key "DiseasePlayer" and
 * resolve services from its container. getModule only works after AddContext has run.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Loxodon.Log;
using UnityEngine;

public class ContextToolsForDiseasePlayer
{
    public static string contextKey = "DiseasePlayer";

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
