/*
 * Registers one Context under the fixed key "Main" and resolves modules from that context's
 * service container.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;

public class ContextToolsMain
{
    public static string contextKey = "Main";

    public static void AddContext(Context context)
    {
        Context.AddContext(contextKey, context);
    }

    public static Context getContext()
    {
        return Context.GetContext(contextKey);
    }

    /// <summary>
    /// Resolves from the container of whichever context is registered under contextKey when the
    /// call runs, so changing contextKey redirects both later adds and lookups.
    /// </summary>
    public static T getModule<T>()
    {
        return getContext().GetContainer().Resolve<T>();
    }
}
