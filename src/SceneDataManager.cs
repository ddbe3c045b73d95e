/*
 * Keeps shared state about which pedia scene is loaded and which home scene to restore, behind a
 * lazily created singleton. ClosePediaScene tears the pedia scene down and re-activates the roots
 * of the scene named by IndividualSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneDataManager
{
    private static SceneDataManager m_instance;
    public static SceneDataManager Instance
    {
        get
        {
            m_instance = m_instance == null ? new SceneDataManager() : m_instance;

            return m_instance;
        }
    }

    public string CurPediaSceneName { get; set; }
    public string IndividualSceneName { get; set; }
    //判断加载完毕
    public bool IsLoadComplete { get; set; }

    //是否使用下载

    public bool showPediaUseDownload;//跳转的不一定是下载，主要是为了加载完成的判断

    public string PediaAtlasName;
    public string PediaVersion;

    public SceneDataManager()
    {
        CurPediaSceneName = "";
        IsLoadComplete = false;
    }

    /// <summary>
    /// 关闭加载的模型
    /// </summary>
    public void ClosePediaScene()
    {
        //只有加载完，才有关闭模型
        if (!IsLoadComplete)
        {
            // Nothing is released until IsLoadComplete is true, so a second call after a close
            // returns here at once.
            return;
        }
        //释放上下文
        var disposeContext = Loxodon.Framework.Contexts.Context.GetContext("pedia");
        if (disposeContext != null)
        {
            disposeContext.Dispose();
            Loxodon.Framework.Contexts.Context.RemoveContext("pedia");
        }
        //释放场景
        MyLog.log.Debug("要关闭场景的名称：" + CurPediaSceneName);
        //UnloadScene
        string unloadSceneName;
        // An empty CurPediaSceneName falls back to the active scene, so the scene unloaded is
        // whichever one is active at that moment.
        if (Instance.CurPediaSceneName == "")
            unloadSceneName = SceneManager.GetActiveScene().name;
        else
            unloadSceneName = Instance.CurPediaSceneName;
        var pediaScene = SceneManager.GetSceneByName(unloadSceneName);
        //释放模型内存
        foreach (GameObject go in pediaScene.GetRootGameObjects())
        {
            // Roots are destroyed before the async unload starts; Destroy takes effect at the end
            // of the frame.
            GameObject.Destroy(go);
        }
        SceneManager.UnloadSceneAsync(unloadSceneName);

        // State is reset before the home-scene check, so it is cleared even when that scene is not
        // found.
        IsLoadComplete = false;
        CurPediaSceneName = "";

        //还原person自己活着
        var currentScene = SceneManager.GetSceneByName(IndividualSceneName);

        // 打印当前场景的名称
        MyLog.log.DebugFormat("首页场景名称{0}", IndividualSceneName);

        // 检查当前场景是否有效（确保已经加载）
        if (!currentScene.IsValid())
        {
            MyLog.log.Debug(IndividualSceneName + "场景不存在");
            return;
        }

        // 获取当前场景中的所有根对象
        GameObject[] rootObjects = currentScene.GetRootGameObjects();
        foreach (GameObject go in rootObjects)
        {
            go.SetActive(true);
        }
    }
}
