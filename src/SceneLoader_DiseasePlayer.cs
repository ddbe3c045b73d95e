/*
 * Scene changer for the DiseasePlayer scene, configured through setParam. Unloading disposes the
 * ContextToolsForDiseasePlayer context, destroys the scene's root objects and releases the
 * GaoXueYa messages from MessageManager. checkNeedReloadScene returns true. OnSceneDonotNeedReload
 * only reports "2", without the refresh message that the DGuide, HighSuger and IndividualMain
 * loaders publish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;

public class SceneLoader_DiseasePlayer : SceneChangerBase
{
    public int type;//数据来源类型 0真实数据 1模拟数据  
    public string manageId;//管理档id ,有管理档id就显示管理档数据，没有管理档则显示最新历史数据
    public WorkMode_Blood workmode;//数据来源类型 0真实数据 1模拟数据  

    protected override string getSceneName()
    {
        return "DiseasePlayer";
    }

    /// <summary>
    /// Expects "type:manageId" with at least one colon, or the [1] index throws. For example,
    /// "0:123" gives type 0, manageId "123" and RealData, while "1:" gives an empty manageId and
    /// FakeData; any nonzero type gives FakeData.
    /// </summary>
    public void setParam(string param)
    {
        type = ValueParser.parseInt(param.Split(':')[0]);
        manageId = param.Split(':')[1];
        if (type == 0)
        {
            workmode = WorkMode_Blood.RealData;
        }
        else
        {
            workmode = WorkMode_Blood.FakeData;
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
        string ck = ContextToolsForDiseasePlayer.contextKey;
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
            // Destroy is deferred to the end of the frame, so these objects still exist while the
            // message release below runs.
            Destroy(item);
        }

        MessageManager.release(MessagerType.GaoXueYa);
    }


    protected override void OnSceneDonotNeedReload()
    {
        ToPrimaryAPI.InformSceneLoadFinish("2");
    }

    protected override bool checkNeedReloadScene()
    {
        return true;
    }
}
