/*
 * Scene changer for IndividualMain. Before unload it disposes the ContextToolsMain context and
 * destroys the scene's root objects, and after unload it clears the SearchObject buffer.
 * checkNeedReloadScene returns false. OnSceneDonotNeedReload publishes a
 * StartRefreshSceneContentMessage and then calls ToPrimaryAPI.OnIndividualSceneFinish, not
 * InformSceneLoadFinish with a code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SceneLoader_IndividualMain : SceneChangerBase
{

    protected override string getSceneName()
    {
        return "IndividualMain";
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
        string ck = ContextToolsMain.contextKey;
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
    }


    protected override void OnSceneDonotNeedReload()
    {
        MessageManager.getInstance().Publish(new StartRefreshSceneContentMessage(this));
        // The only loader shown that reports through a dedicated call instead of a string code.
        ToPrimaryAPI.OnIndividualSceneFinish();
    }

    protected override bool checkNeedReloadScene()
    {
        return false;
    }
}
