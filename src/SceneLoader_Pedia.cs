/*
 * Loads one of two pedia viewer scenes from a colon-separated parameter. loadSceneForPedia parses
 * into newLoadData and calls loadSubScene, and OnBeforeLoadScene copies newLoadData into
 * curLoadData. getSceneName, the public atlas, version and type properties, and unload cleanup all
 * read curLoadData, so freshly parsed values reach them only after that copy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class SceneLoaderData
{
    public string m_SceneNameToChange = "";
    public string PediaAtlasName;
    public string PediaVersion;
    public string PediaType;//图谱类型：1.人体解剖图；2.中医图谱；3.人体百科；
    public PediaType pediaType;

    /// <summary>
    /// Copies field by field, so curLoadData stays its own object and later writes to newLoadData
    /// leave it unchanged.
    /// </summary>
    public void setData(SceneLoaderData src)
    {
        this.m_SceneNameToChange = src.m_SceneNameToChange;
        this.PediaAtlasName = src.PediaAtlasName ;
        this.PediaVersion = src.PediaVersion;
        this.PediaType = src.PediaType ;
        this.pediaType = src.pediaType;
    }
}

public class SceneLoader_Pedia : SceneChangerBase
{
    public string[] PediaAtlasNames
    {
        // Splits on commas, e.g. "a,b" gives ["a","b"]; throws while PediaAtlasName is still null,
        // before any data has been copied.
        get { return curLoadData.PediaAtlasName.Split(','); }
    }

    public string PediaVersion
    {
        get { return curLoadData.PediaVersion; }
    }

    public PediaType pediaType
    {
        get { return curLoadData.pediaType; }
    }

    public bool showPediaUseDownload;
    SceneLoaderData newLoadData = new SceneLoaderData();
    SceneLoaderData curLoadData = new SceneLoaderData();

    public SceneLoader_Pedia()
    {
    }

    protected override string getSceneName()
    {
        return curLoadData.m_SceneNameToChange;
    }

    protected override void OnBeforeLoadScene()
    {
        curLoadData.setData(newLoadData);
    }

    private void SetPediaSceneNewData(string atlasparam)
    {
        MyLog.log.DebugFormat("SetPediaSceneData的参数{0}", atlasparam);
        // Expects at least three parts, "atlas:version:type", e.g. "a,b:3:2"; with fewer parts the
        // index throws.
        string[] para = atlasparam.Split(':');
        newLoadData.PediaAtlasName = para[0];
        newLoadData.PediaVersion = para[1];
        newLoadData.PediaType = para[2];
        MyLog.log.DebugFormat("PediaAtlasName={0},PediaVersion={1},PediaType={2}", newLoadData.PediaAtlasName, newLoadData.PediaVersion, newLoadData.PediaType);
        // int.Parse reads "01" as 1 and throws FormatException on non-numbers. Type 1 selects
        // PediaViewer with AtlasPedia, type 2 selects CMedViewer with ZhongYiPedia, and any other
        // number, e.g. 3, selects PediaViewer with FullBodyPedia.
        if (int.Parse(newLoadData.PediaType) == 1)
        {
            newLoadData.m_SceneNameToChange = "PediaViewer";
            newLoadData.pediaType = PediaType.AtlasPedia;
        }
        else if (int.Parse(newLoadData.PediaType) == 2)
        {
            newLoadData.m_SceneNameToChange = "CMedViewer";
            newLoadData.pediaType = PediaType.ZhongYiPedia;
        }
         else
        {
            newLoadData.m_SceneNameToChange = "PediaViewer";
            newLoadData.pediaType = PediaType.FullBodyPedia;
        }
    }


    public void loadSceneForPedia(string atlasparam)
    {
        SetPediaSceneNewData(atlasparam);
        loadSubScene();

    }

    protected override void OnAfterSceneUnloaded()
    {
    }

    protected override void OnBeforeUnloadScene(Scene scene)
    {
        clearPediaContent(scene);
    }

    private void clearPediaContent(Scene scene)
    {
        // Looks the context up by the enum name, e.g. "AtlasPedia", so only a context added under
        // exactly that name is disposed; unlike the other loaders, this one leaves the
        // SearchObject buffer alone after unload.
        Loxodon.Framework.Contexts.Context ctx = Loxodon.Framework.Contexts.Context.GetContext(curLoadData.pediaType.ToString()); 
        if (ctx != null)
        {
            ctx.Dispose();
            Loxodon.Framework.Contexts.Context.RemoveContext(curLoadData.pediaType.ToString());
        }

        //此处清场游戏对象
        GameObject[] rootGameObjects = scene.GetRootGameObjects();
        foreach (var item in rootGameObjects)
        {
            Destroy(item);
        }
    }

    protected override void OnAfterSceneLoaded()
    {
        
    }

    protected override void OnSceneDonotNeedReload()
    {
        ToPrimaryAPI.InformSceneLoadFinish("0");
    }

    protected override bool checkNeedReloadScene()
    {
        return true;
    }
}
