/*
 * An abstract Unity component that loads a named scene, additively by default, and later unloads
 * it, with subclasses supplying the scene name and hooks around each step. A static flag allows
 * only one load at a time across all changers. A static list records each changer whose load
 * completed, so that a load of a different scene, or a forced reload, first unloads all of them.
 * The flag is not cleared when a load completes; finishAllRoutin must be called, or every later
 * loadSubScene is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SceneChangerBase : MonoBehaviour
{
    protected LoadSceneMode m_LoadSceneMode = LoadSceneMode.Additive;

    public string m_CurrentSceneName = "";

    private int retrycnt;

    private bool isNeedRestoreHiddenStat;

    /// <summary>
    /// Shared across all changers: the last scene name requested, used to decide whether a new
    /// request is for the same scene.
    /// </summary>
    public static string CurRunningSceneName = "nothing";
    private static bool m_IsRunning = false;
    private static List<SceneChangerBase> allLoadedScene = new List<SceneChangerBase>();
    protected abstract string getSceneName();

    protected abstract void OnBeforeLoadScene();
    protected abstract void OnAfterSceneLoaded();
    protected abstract void OnBeforeUnloadScene(Scene scene);
    protected abstract void OnAfterSceneUnloaded();
    protected abstract void OnSceneDonotNeedReload();
    protected abstract bool checkNeedReloadScene();

    /// <summary>
    /// Schedules the named method on this component after 0.5 s, up to 10 times; after that it
    /// logs, resets the count and returns false.
    /// </summary>
    private bool doRetry(string funcname)
    {
        if (retrycnt < 10)
        {
            Invoke(funcname, 0.5f);
            retrycnt++;
            return true;
        }
        else
        {
            MyLog.log.Error("加载时重试次数超出！");
            retrycnt = 0;
            return false;
        }
    }

    protected void releaseAllLoaded()
    {
        if (allLoadedScene.Count == 0)
        {
            return;
        }
        MyLog.log.DebugFormat("当前已存在的场景数={0}", allLoadedScene.Count);
        foreach (var changer in allLoadedScene)
        {
            if (!string.IsNullOrEmpty(changer.m_CurrentSceneName))
            {
                MyLog.log.DebugFormat("释放所有已经加载好旳场景{0}", changer);
                // false keeps doUnloadScene from removing entries while this foreach runs, since
                // changing the list mid-loop would throw; the list is cleared once afterwards.
                changer.doUnloadScene(false);
            }
        }

        allLoadedScene.Clear();
    }

    public void loadSubScene()
    {
        // The request is dropped, not queued.
        if (m_IsRunning)
        {
            MyLog.log.WarnFormat("场景加载或者卸载正在进行中，无法继续，加载处理等待！");
            return;
        }

        retrycnt = 0;
        m_IsRunning = true;
        // Compared before the shared name is overwritten on the next line.
        bool isSame = CurRunningSceneName == getSceneName();
        CurRunningSceneName = getSceneName();
        bool needReLoad = checkNeedReloadScene();
        if (needReLoad || !isSame)
        {
            releaseAllLoaded();
        }
        // If more than 10 bundles are loaded, all are unloaded; false keeps objects already loaded
        // from them alive.
        if (AssetBundle.GetAllLoadedAssetBundles().Count() > 10)
        {
            AssetBundle.UnloadAllAssetBundles(false);
        }
        OnBeforeLoadScene();
        string tarsubSceneName = getSceneName();
        // Set before the empty check, so an empty name leaves the changer with no current scene.
        m_CurrentSceneName = tarsubSceneName;
        if (string.IsNullOrEmpty(tarsubSceneName))
        {
            MyLog.log.ErrorFormat("需要加载的场景名称未指定！");
            m_IsRunning = false;
            return;
        }
        if (needReLoad || !isSame)
        {
            StartCoroutine(doSceneLoadAsync(tarsubSceneName, m_LoadSceneMode, OnLoadFinish));
        }
        else
        {
            // Same scene with no reload: the flag is cleared at once and the list is left as it
            // is.
            m_IsRunning = false;
            OnSceneDonotNeedReload();
        }
    }

    private System.Collections.IEnumerator doSceneLoadAsync(string loadName, LoadSceneMode mode, Action<AsyncOperation> OnFinish)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(loadName, mode);
        operation.allowSceneActivation = true;
        operation.completed += OnFinish;
        // Keeps the coroutine alive until the operation finishes; OnFinish does the post-load
        // work.
        while (!operation.isDone)
        {
            yield return null;
        }
    }

    private void OnLoadFinish(AsyncOperation async)
    {
        // Looks up getSceneName() again, so it must still return the name that was loaded.
        Scene scene = SceneManager.GetSceneByName(getSceneName());
        SceneManager.SetActiveScene(scene);
        OnAfterSceneLoaded();
        // The changer is registered only after its hook succeeds, so a hook that throws leaves it
        // out of the list.
        allLoadedScene.Add(this);
    }

    public void finishAllRoutin()
    {
        m_IsRunning = false;
    }

    public void UnloadSubScene()
    {
        doUnloadScene();
    }

    private void doUnloadScene(bool isRemoveFromList = true)
    {
        if (string.IsNullOrEmpty(m_CurrentSceneName))
        {
            MyLog.log.Error("没有启动中的子场景");
            return;
        }
        // The hook receives the Scene before it is unloaded, while it can still be inspected.
        Scene targetUnloadScene = SceneManager.GetSceneByName(m_CurrentSceneName);
        OnBeforeUnloadScene(targetUnloadScene);
        SceneManager.UnloadScene(targetUnloadScene);

        if (allLoadedScene.Contains(this) & isRemoveFromList)
            allLoadedScene.Remove(this);
        OnAfterSceneUnloaded();
        // Clearing the name marks the changer as unloaded, which releaseAllLoaded and a repeat
        // unload check.
        m_CurrentSceneName = "";
        StartCoroutine(unloadAssets());
    }

    private System.Collections.IEnumerator unloadAssets()
    {
        // Yields on Resources.UnloadUnusedAssets so unreferenced assets left by the unloaded scene
        // are freed after it.
        yield return Resources.UnloadUnusedAssets();
    }
}
