/*
 * Scene changer for the HighSuger scene, configured through setParam. Unloading disposes the
 * ContextToolsForHighSuger context, destroys the scene's root objects and releases the GaoXueTang
 * messages. checkNeedReloadScene returns true, and OnSceneDonotNeedReload publishes a
 * StartRefreshSceneContentMessage and reports "4".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;

public class SceneLoader_HighSuger : SceneChangerBase
{
    public int type;//数据来源类型 0真实数据 1模拟数据  
    public WorkMode_HighSuger workmode;//数据来源类型 0真实数据 1模拟数据  

    protected override string getSceneName()
    {
        return "HighSuger";
    }

    /// <summary>
    /// Reads only the segment before the first colon. Split returns the whole string when there is
    /// no colon, so "0" and "0:x" both give RealData, and any other parsed value gives FakeData.
    /// </summary>
    public void setParam(string param)
    {
        type = ValueParser.parseInt(param.Split(':')[0]);
        if (type == 0)
        {
            workmode = WorkMode_HighSuger.RealData;
        }
        else
        {
            workmode = WorkMode_HighSuger.FakeData;
        }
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
        string ck = ContextToolsForHighSuger.contextKey;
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

        //释放掉近期的高血糖测试消息
        MessageManager.release(MessagerType.GaoXueTang);
    }


    protected override void OnSceneDonotNeedReload()
    {
        MessageManager.getInstance().Publish(new StartRefreshSceneContentMessage(this));
        ToPrimaryAPI.InformSceneLoadFinish("4");
    }

    protected override bool checkNeedReloadScene()
    {
        return true;
    }
}
