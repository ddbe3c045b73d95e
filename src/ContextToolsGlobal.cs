/*
 * Gives static access to the Loxodon context stored under the key "Global". getModule resolves a
 * service from that context's container and returns default(T) when the context or its container
 * is missing.
 */
using Loxodon.Framework.Contexts;

public class ContextToolsGlobal
{
    private static string contextKey = "Global";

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
        if (getContext() == null) { return default(T); }
        if (getContext().GetContainer() == null) { return default(T); }
        return getContext().GetContainer().Resolve<T>();
    }
}
