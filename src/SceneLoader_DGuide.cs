/*
 * Scene changer for the DiseaseGuide scene. Before unload it disposes and removes the
 * ContextToolsForDiseaseGuide context and destroys the scene's root objects. After unload it
 * clears the SearchObject find-child buffer. checkNeedReloadScene returns false, and
 * OnSceneDonotNeedReload publishes a StartRefreshSceneContentMessage with this loader as sender
 * and reports "3" to ToPrimaryAPI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SceneLoader_DGuide : SceneChangerBase
{

    protected override string getSceneName()
    {
        return "DiseaseGuide";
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
        string contextKey = ContextToolsForDiseaseGuide.contextKey;
        Loxodon.Framework.Contexts.Context ctx = Loxodon.Framework.Contexts.Context.GetContext(contextKey);
        // Null when nothing registered the key; the scene's objects are still destroyed in that
        // case.
        if (ctx != null)
        {
            ctx.Dispose();
            Loxodon.Framework.Contexts.Context.RemoveContext(contextKey);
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
        ToPrimaryAPI.InformSceneLoadFinish("3");
    }

    protected override bool checkNeedReloadScene()
    {
        return false;
    }
}
