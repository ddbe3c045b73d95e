/*
 * Scene changer for TimeMachinePlayer. Before unload it disposes the
 * ContextToolsForTimeMachinePlayer context, destroys the scene's root objects and releases the
 * TimeMachine messages, and after unload it clears the SearchObject buffer. checkNeedReloadScene
 * returns true, and OnSceneDonotNeedReload reports "0000" with no refresh message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SceneLoader_TimeMachine : SceneChangerBase
{
    protected override bool checkNeedReloadScene()
    {
        return true;
    }

    protected override string getSceneName()
    {
        return "TimeMachinePlayer";
    }

    protected override void OnAfterSceneLoaded()
    {
       
    }

    protected override void OnAfterSceneUnloaded()
    {
        SearchObject.ClearFindChildBuffer();
    }

    protected override void OnBeforeLoadScene()
    {
        
    }

    protected override void OnBeforeUnloadScene(Scene scene)
    {
        clearContent(scene);
    }

    private void clearContent(Scene scene)
    {
        string ck = ContextToolsForTimeMachinePlayer.contextKey;
        Loxodon.Framework.Contexts.Context ctx = Loxodon.Framework.Contexts.Context.GetContext(ck);
        if (ctx != null)
        {
            ctx.Dispose();
            Loxodon.Framework.Contexts.Context.RemoveContext(ck);
        }

        //此处清场游戏对象
        GameObject[] rootGameObjects = scene.GetRootGameObjects();
        foreach (var item in rootGameObjects)
        {
            Destroy(item);
        }

        MessageManager.release(MessagerType.TimeMachine);
    }

    protected override void OnSceneDonotNeedReload()
    {
        ToPrimaryAPI.InformSceneLoadFinish("0000");
    }
}
