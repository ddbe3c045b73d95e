/*
 * Stores and fetches a Loxodon context, keyed by the name of the current SceneLoader_Pedia's pedia
 * type. AddContext sets that key and registers the context only if none is stored under it yet.
 */
using Loxodon.Framework.Contexts;
using UnityEngine;

public class PediaContextManager : MonoBehaviour
{
    private PediaType contextKey;

    public void AddContext(Context context)
    {
        contextKey = FindObjectOfType<SceneLoader_Pedia>().pediaType;
        // An existing context under the same key is kept, and the new one is dropped.
        if (Context.GetContext(contextKey.ToString()) == null)
            Context.AddContext(contextKey.ToString(), context);
    }
    public Context getContext()
    {
        if (string.IsNullOrEmpty(contextKey.ToString()))
        {
            MyLog.log.ErrorFormat("百科上下文Key未指定！");
            return null;
        }

        return Context.GetContext(contextKey.ToString());
    }
}
