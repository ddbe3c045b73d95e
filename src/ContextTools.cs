/*
 * Retired context helper: AddContext stores nothing and getContext always returns null, and both
 * only log an error.
 */
using Loxodon.Framework.Contexts;
using UnityEngine;

public class ContextTools
{
    static string contextKey = "pedia";

    public static void AddContext(Context context)
    {
        MyLog.log.Error("这个class已经废弃了，不许调用了！ContextTools");
    }
    public static Context getContext()
    {
        MyLog.log.Error("这个class已经废弃了，不许调用了！ContextTools");
        return null;
    }
}
