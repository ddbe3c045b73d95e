/*
 * Registers one shared Loxodon context under the "HighSuger" key and resolves services from its
 * container, so AddContext must run before any getModule call.
 */
using Loxodon.Framework.Contexts;

public class ContextToolsForHighSuger
{
    public static string contextKey = "HighSuger";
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
