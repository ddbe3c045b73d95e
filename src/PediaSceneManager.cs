/*
 * Switches from the IndividualMain scene to a viewer scene loaded additively. ChangeSceneToPedia
 * parses its parameter and stores parts of it in SceneDataManager. One coroutine then deactivates
 * the home scene's root objects except three, and a second loads PediaViewer or CMedViewer and, on
 * completion, hides the two roots that were kept active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PediaSceneManager : MonoBehaviour
{
    public string PediaAtlasName;
    public string PediaVersion;
    public string PediaType;
    void Start()
    {
    }

    public void ChangeSceneToPedia(string atlasparam)
    {
        // Expects name:version:type with at least three parts. For example, "Atlas:2:1" gives name
        // Atlas, version 2 and type 1, while fewer parts throw IndexOutOfRangeException.
        string[] paramList = atlasparam.Split(':');
        PediaAtlasName = paramList[0];
        PediaVersion = paramList[1];
        PediaType = paramList[2];
        SceneDataManager.Instance.PediaAtlasName = PediaAtlasName;
        SceneDataManager.Instance.PediaVersion = PediaVersion;
        MyLog.log.DebugFormat("PediaAtlasName={0},PediaType={1}", atlasparam, PediaVersion);
        StartCoroutine(LoadSceneAsync(LoadSceneMode.Additive));
    }

   IEnumerator LoadSceneAsync(LoadSceneMode mode)
    {
        //隐藏当前首页
        Object.FindObjectOfType<MainSceneStarter>().stopCheckUserDataVersion();
        // Deactivates one root object per frame. MainCamera, MainRoot and IndividualMainStart stay
        // active until the viewer scene has loaded.
        Scene scene = SceneManager.GetSceneByName("IndividualMain");
        GameObject[] sceneObj = scene.GetRootGameObjects();
        for (int i = 0; i < sceneObj.Length; i++)
        {
            if(sceneObj[i].name!="MainCamera"&& sceneObj[i].name != "MainRoot" && sceneObj[i].name != "IndividualMainStart")
            {
                sceneObj[i].SetActive(false);
            }
            yield return null;
        }
        string curscenename = "";
        // PediaType must be an integer string or int.Parse throws; 1 picks PediaViewer and any
        // other number picks CMedViewer.
        if(int.Parse(PediaType)==1)
        {
            curscenename = "PediaViewer";
        }
        else
        {
            curscenename = "CMedViewer";
        }
        SceneDataManager.Instance.CurPediaSceneName = curscenename;
        SceneDataManager.Instance.IndividualSceneName = "IndividualMain";
        // Started as a separate coroutine rather than yielded, so this coroutine ends at once.
        StartCoroutine(ChangeSceneAsync(curscenename, LoadSceneMode.Additive, OnFinish));       
    }


    IEnumerator ChangeSceneAsync(string loadName, LoadSceneMode mode, System.Action<AsyncOperation> OnFinish)
    {
        AsyncOperation Async = SceneManager.LoadSceneAsync(loadName, mode);
        // OnFinish is attached before the wait loop, so it runs when the load completes.
        Async.completed += OnFinish;
        while (!Async.isDone)
        {
            yield return null;
        }

    }

    void OnFinish(AsyncOperation async)
    {
        MyLog.log.Debug("Scene Load Finished!");
        //隐藏首页场景中的 MainCamera 和 MainRoot
        GameObject.Find("MainCamera").SetActive(false);
        GameObject.Find("MainRoot").SetActive(false);
    }
}
