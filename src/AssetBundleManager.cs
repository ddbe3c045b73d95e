/*
 * Loads asset bundles from the cache folder under persistentDataPath and puts their prefabs into
 * the scene under the AllModelRoot node. A download-complete message starts startLoad, which
 * gathers the bundle entries from the atlas data, drops repeated codes and splits them into an art
 * list and a model list. The art bundles load first, then the model bundles, one at a time through
 * completion callbacks, and each finished bundle moves the progress bar forward. Each load either
 * reuses a bundle Unity already holds, or runs a coroutine that reads and decrypts the file, loads
 * it from memory and resolves a promise. init must run first, because it sets the cache path, the
 * root node and the subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour, IAssetBundleManager, IDisposable
{
    /// <summary>
    /// The download side builds its target path from this same folder name, so bundles are written
    /// to the place where this class reads them.
    /// </summary>
    public static string ABCachePathName = "PediaABCache"; // AB包存储目录名
    public static string DataCachePathName = "PediaDataCache"; // 数据存储存储目录名

    /// <summary>
    /// Subscription handles, kept so that Dispose can unsubscribe them.
    /// </summary>
    private List<IDisposable> messageHandlers = new List<IDisposable>();
    
    private string ABCachePath = ""; // AB包完全存储路径

    /// <summary>
    /// Number of distinct bundles in the current pass, used as the denominator of the progress
    /// fraction.
    /// </summary>
    private int totalLoadCount = 0; // AB包的总数

    /// <summary>
    /// Parent for every instantiated prefab; it is set in init and read in doInitAB.
    /// </summary>
    private Transform AllModelRoot; // 模型加载完成后挂在该节点下(场景中的：AllModelRoot节点)

    //! 设置模型初始状态的回调处理
    private Action<GameObject,AtlasModelInfo> m_OnSetModelInitStat = null;

    //!
    //! 初始化
    //!
    public void init() {
        
        MyLog.log.DebugFormat("Application.persistentDataPath={0}", Application.persistentDataPath);
        this.ABCachePath = Path.Combine(Application.persistentDataPath,AssetBundleManager.ABCachePathName);
        // The scene must contain an active object named AllModelRoot; otherwise Find returns null
        // and reading transform throws.
        AllModelRoot = GameObject.Find("AllModelRoot").transform;

        // The subscription is made last, so a download-complete message can only start a load once
        // the path and root node are set.
        this.registMessagers();
    }

    /// <summary>
    /// Passing null turns off the per-renderer callback in doInitAB.
    /// </summary>
    public void setInitModelStatAction(Action<GameObject,AtlasModelInfo> action) {
        m_OnSetModelInitStat = action;
    }

    /*
        *
        * 创建唯一的实例(单例模式)
        *
        */
    public static AssetBundleManager create(GameObject node = null)
    {
        // Without a node, each call makes a new GameObject, so getting the same instance back
        // depends on callers passing the same node.
        if (node == null) 
        {
            node = new GameObject("AssetBundleManager");
        }

       
        if (node.GetComponent<AssetBundleManager>() == null)
        {
            return node.AddComponent<AssetBundleManager>();
        }
        else
        {
            return node.GetComponent<AssetBundleManager>();
        }
    }
    


    /*
     *
     * 注册消息接口：
     * 1. 订阅AB包下载完成的消息
     *
     */
    private void registMessagers()
    {
        IDisposable subscriptionOfABDownloadComplete = MessageManager.getInstance().Subscribe<ABDownloadCompleteMessage>(OnABDownloadComplete);
        messageHandlers.Add(subscriptionOfABDownloadComplete);
    }
    

    /*
        *
        * 接受消息：AB包下载完成后，
        *           读取AB包
        *
        */
    private void OnABDownloadComplete(ABDownloadCompleteMessage message)
    {
        MyLog.log.DebugFormat("OnABDownloadComplete called! parameter={0}", message);
        // Each download-complete message starts a full load pass over the current atlas data.
        this.startLoad();
    }

    /*
     *
     * Dispose唯一实例(单例模式)
     *
     */
    void IDisposable.Dispose()
    {
        // Unsubscribing before Destroy keeps messages from reaching this component after it is
        // destroyed.
        foreach (IDisposable handler in this.messageHandlers)
            handler.Dispose();
        this.messageHandlers.Clear();

        GameObject.Destroy(gameObject);
    }


    /*
     *
     * 开始加载AssetBundle
     * 1. 计算AssetBundle包数量
     * 2. 准备AssetBundle 名字列表 
     * 3. 读取设备中的AssetBundle文件
     *
     */
    public void startLoad()
    {
        // The atlas list is read fresh on each call, so it reflects the most recent loadAtlasData
        // result.
        List<AtlasInfo> atlasInfos = GameObject.FindObjectOfType<PediaContextManager>().getContext().GetContainer().Resolve<IAtlasDataManager>().getAtlasInfoDatas();

        totalLoadCount = 0;
        foreach (AtlasInfo info in atlasInfos)
        {
            // This first count includes repeats; each repeat is subtracted below. With two atlases
            // that both list code X and one that also lists Y, the count goes 3, then 2.
            totalLoadCount = totalLoadCount + info.ablist.Length;
        }
        MyLog.log.DebugFormat("AB包的数量：{0}", totalLoadCount);

        string ABArtListStr = "";
        string ABModelListStr = "";
        // 过滤AB包： AB包可能会配置在多个地方
        // 将模型和资源包的AB包分类
        Dictionary<string, string> seenABCodes = new Dictionary<string, string>();
        List<AtlasABInfo> artABs = new List<AtlasABInfo>();
        List<AtlasABInfo> modelABs = new List<AtlasABInfo>();

        foreach (AtlasInfo info in atlasInfos)
        {
            for (int i = 0; i < info.ablist.Length; i++)
            {
                // The first occurrence of a code wins, and its category decides which list the
                // bundle joins.
                if (seenABCodes.ContainsKey(info.ablist[i].abCode))
                {
                    totalLoadCount--;
                    continue;
                }
                else
                {
                    seenABCodes.Add(info.ablist[i].abCode, "");
                }

                // Only "02" goes to the art list; "01", "03" and any other category go to the
                // model list, and the category is mapped again to ABType when the bundle loads.
                switch (info.ablist[i].category)
                {
                    case "01": // 模型AB包
                        {
                            modelABs.Add(info.ablist[i]);
                            // These strings are used only for the final log lines, and each one
                            // starts with a ", ".
                            ABModelListStr = ABModelListStr + ", " + info.ablist[i].abCode;
                        }
                        break;
                    case "02": // 资源AB包
                        {
                            artABs.Add(info.ablist[i]);
                            ABArtListStr = ABArtListStr + ", " + info.ablist[i].abCode;
                        }
                        break;
                    case "03": // 中医类：模型AB包
                        {
                            modelABs.Add(info.ablist[i]);
                            ABModelListStr = ABModelListStr + ", " + info.ablist[i].abCode;
                        }
                        break;
                    default: //其他暂时认为是模型
                        {
                            modelABs.Add(info.ablist[i]);
                            ABModelListStr = ABModelListStr + ", " + info.ablist[i].abCode;
                        }
                        break;
                }
            }
        }

        // AB包加载：
        // 1.加载资源AB包
        // 2.加载模型AB包
        // 全部加载完成后发送加载完成消息
        float loadedcount = 0;
        // 加载资源AB包
        loadABByList(artABs, ()=>
        {
            // 加载模型AB包
            loadABByList(modelABs, ()=>
            {
                // All done
                MyLog.log.DebugFormat("AB模型包列表：{0}", ABModelListStr);
                MyLog.log.DebugFormat("AB资源包列表：{0}", ABArtListStr);

                // 加载完成消息
                MessageManager.getInstance().Publish(new ABLoadCompleteMessage(this));

                // 关闭进度条
                PediaLoadProgress.closeProgress();
            }, ()=>
            {
                // One counter is shared by both lists, so progress climbs across the whole pass.
                // With 2 art and 3 model bundles, the value after the second bundle is 2/5 = 0.4.
                loadedcount = loadedcount + 1;
                PediaLoadProgress.updateProgress(loadedcount / totalLoadCount);
            });
        }, ()=> 
        {
            loadedcount = loadedcount + 1;
            PediaLoadProgress.updateProgress(loadedcount / totalLoadCount);
        });
    }

    //! 加载列表中所有AB包
    private void loadABByList(List<AtlasABInfo> ablist, Action onComplete = null, Action onUpdateStatus = null)
    {
        // The count only decides which end of the list the recursive load starts from.
        int count = ablist.Count; // 加载的AB包总数

        // An empty list completes at once, so the art-then-model chain still goes on when either
        // list is empty.
        if (count == 0)
        {
            if (onComplete != null)
            {
                onComplete(); // 没有需要加载的AB包
            }
            return;
        }

        // Loading starts at the last index and moves toward index 0, so a list of A, B, C loads in
        // the order C, B, A.
        this.loadABRecurvely(ablist, count - 1, onComplete, onUpdateStatus);
    }

    //! 递归加载一个AB包
    private void loadABRecurvely(List<AtlasABInfo> ablist, int last, Action onComplete = null, Action onUpdateStatus = null)
    {
        // 获取AB包类型
        ABType type = AssetBundleManager.getABTypeFromCode(ablist[last].category);
        // 加载AB包
        loadAssetBundle(type, ablist[last].abCode, () =>
        {
            // The progress callback runs before the completion check, so it also counts the final
            // bundle.
            if (onUpdateStatus != null)
            {
                onUpdateStatus(); // 更新状态回调
            }
            // The next load starts only from inside this callback, so bundles load one after
            // another. A failed load still reaches this point, so one failure does not stop the
            // chain.
            if (last == 0)
            {
                if (onComplete != null)
                {
                    onComplete(); // 加载完成回调
                }
                return;
            }

            // 加载下一个AB包
            this.loadABRecurvely(ablist, last - 1, onComplete, onUpdateStatus);
        });
    }
    
    /// <summary>
    /// Maps a category code to the branch that doInitAB takes; unknown codes are treated as models.
    /// </summary>
    public static ABType getABTypeFromCode(string category)
    {
        switch (category) {
            case "01": // 模型AB包
                    return ABType.Models;
            case "02": // 资源AB包
                    return ABType.Arts;
            case "03": // 中医AB包
                    return ABType.ZhongYi;
            default: //其他暂时认为是模型
                    return ABType.Models;
        }
    }

    // 加载AB包后的后续步骤
    private void doInitAB(ABType type, AssetBundle ab, List<AtlasInfo> atlasInfos) 
    {
        // Art bundles are only loaded into memory; Models and every other type instantiate each
        // GameObject asset under AllModelRoot, and both of those branches run the same
        // per-renderer callback.
        MyLog.log.DebugFormat("[记时(百科)]结束Load解密后AB包的数据{0}，开始加载模型", ab.name);
        // 加载资源
        if (type == ABType.Arts)
        {
            // 预加载资源
            ab.LoadAllAssets();
        }
        else if (type == ABType.Models)
        {
            // 模型AB包
            // 初始化所有模型
            UnityEngine.Object[] objs = ab.LoadAllAssets<GameObject>();
            // A bundle with no GameObject assets adds nothing to the scene.
            if (objs != null && objs.Length > 0)
            {
                foreach (GameObject item in objs)
                {

                    /*!
                        * 人体模型相关处理
                        */
                    GameObject obj = GameObject.Instantiate(item);
                    // 将AB包的根节点加入场景树的上的 "AllModelRoot" 节点下
                    obj.transform.SetParent(AllModelRoot, false);
                    // Instantiate adds a "(Clone)" suffix; the asset's name is restored so that
                    // lookups by name match.
                    obj.name = item.name;
                    
                    /*! 设置模型初始状态处理 */
                    if (m_OnSetModelInitStat != null) {
                        // By default this search includes the root object and skips inactive
                        // children.
                        MeshRenderer[] childRenderers = obj.GetComponentsInChildren<MeshRenderer>();
                        foreach (MeshRenderer meshRenderer in childRenderers) {
                            // 检索该模型绑定的数据
                            AtlasModelInfo modelInfo = null;
                            // The first atlas whose model list contains the renderer object's name
                            // gives the data. If none does, the callback still runs with null.
                            foreach (AtlasInfo info in atlasInfos)
                            {
                                if (info.modellist.ContainsKey(meshRenderer.gameObject.name))
                                {
                                    modelInfo = info.modellist[meshRenderer.gameObject.name];
                                    break;
                                }
                            }
                            m_OnSetModelInitStat(meshRenderer.gameObject,modelInfo);
                        }
                    }
                }
            }
        }
        else
        {
            // 其他AB包(含中医AB包)，和模型相同方式加载
            // 初始化所有模型
            UnityEngine.Object[] objs = ab.LoadAllAssets<GameObject>();
            // This branch is taken for ZhongYi bundles and any other non-Models, non-Arts type.
            if (objs != null && objs.Length > 0)
            {
                foreach (GameObject item in objs)
                {
                    GameObject obj = GameObject.Instantiate(item);
                    // 将AB包的根节点加入场景树的上的 "AllModelRoot" 节点下
                    obj.transform.SetParent(AllModelRoot, false);
                    obj.name = item.name;

                    /*! 设置模型初始状态处理 */
                    if (m_OnSetModelInitStat != null) {
                        MeshRenderer[] childRenderers = obj.GetComponentsInChildren<MeshRenderer>();
                        foreach (MeshRenderer meshRenderer in childRenderers) {
                            // 检索该模型绑定的数据
                            AtlasModelInfo modelInfo = null;
                            foreach (AtlasInfo info in atlasInfos)
                            {
                                if (info.modellist.ContainsKey(meshRenderer.gameObject.name))
                                {
                                    modelInfo = info.modellist[meshRenderer.gameObject.name];
                                    break;
                                }
                            }
                            m_OnSetModelInitStat(meshRenderer.gameObject,modelInfo);
                        }
                    }
                }
            }
        }

        MyLog.log.DebugFormat("[记时(百科)]模型加载完毕(Intiate)", ab.name);
    }

    /*
        *
        * 加载AB包
        *
        */
    private void loadAssetBundle(ABType type, string abname, Action onComplete)
    {
        MyLog.log.DebugFormat("开始读取AB包,ABName={0}",abname);

        List<AtlasInfo> atlasInfos = GameObject.FindObjectOfType<PediaContextManager>().getContext().GetContainer().Resolve<IAtlasDataManager>().getAtlasInfoDatas();

        // 检查是否已经被加载过
        IEnumerable<AssetBundle> loadedBundles = AssetBundle.GetAllLoadedAssetBundles();
        // A bundle that Unity already holds is matched by name instead of being loaded again.
        foreach (AssetBundle item in loadedBundles) {
            if (item == null) {
                MyLog.log.ErrorFormat("已存在的Assetbundle项得到返回值是null");
                continue;
            }
            // The loaded name is normalised: '_' becomes '-', then the text after the last '/' is
            // kept and trimmed. "dir/ab_x" becomes "ab-x", which is compared exactly with abname.
            string ab_name = item.name.Replace('_', '-');
            int index = ab_name.LastIndexOf('/');
            if (index >= 0) {
                ab_name = ab_name.Substring(index + 1);
            }
            if (ab_name.Trim().Equals(abname)) {
                // A reused bundle is instantiated again, and onComplete runs before this method
                // returns.
                this.doInitAB(type,item, atlasInfos);

                MyLog.log.DebugFormat("已经被加载过的AB包={0}",item);
                if (onComplete != null) {
                    onComplete();
                }
                return;
            }
        }

        // 开始加载
        var promise = this.startTask(abname);
        // The callback fires once the coroutine sets the result. A failure is only logged, and
        // onComplete runs in both cases.
        promise.Callbackable().OnCallback((r) =>
        {
            if (r.Result.isSuccess)
            {
                this.doInitAB(type, r.Result.bundle, atlasInfos);
            }
            else
            {
                MyLog.log.DebugFormat("AB未加载:{0}", r.Result.name);
            }
            if (onComplete != null) 
            {
                onComplete(); // actually done
            }
        }); // end of AsyncResult
    }

    /// <summary>
    /// The coroutine runs on this MonoBehaviour, so if its GameObject is destroyed the coroutine
    /// stops and the promise is never resolved.
    /// </summary>
    private IAsyncResult<AssetBundleResult> startTask(string abname)
    {
        var promise = new AsyncResult<AssetBundleResult>(true);
        StartCoroutine(this.DoTask(promise, abname, true));
        return promise;
    }

    private IEnumerator DoTask(IPromise<AssetBundleResult> promise, string abname, bool needDecrypt = false) {
        // The file name in the cache is the bundle code itself.
        string fullpath = Path.Combine(ABCachePath, abname);
        if (File.Exists(fullpath))
        {
            MyLog.log.DebugFormat("[记时(百科)]开始读取AB包的数据{0}", fullpath);
            // 读取
            byte[] decryptedData = null;
            // The data is only kept when needDecrypt is true. Otherwise, or when decryption fails,
            // decryptedData stays null, no bundle is created and the load is reported as failed.
            yield return FileRead.ReadStreamingFileAsync(fullpath,(abdata)=> {
                if (needDecrypt) {
                    MyLog.log.DebugFormat("[记时(百科)]开始解密AB包的数据{0}", fullpath);
                    // AB数据解密
                    abdata = AESEncryption.Decrypt(abdata, GlobalConstant.AESKey);

                    decryptedData = abdata;

                    MyLog.log.DebugFormat("[记时(百科)]结束解密AB包的数据{0}容量{1}", fullpath, abdata == null ? 0f : abdata.Length / 1048576f);
                }
            });

            // Only non-null decrypted bytes go on to LoadFromMemoryAsync.
            if (decryptedData != null)
            {
                AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromMemoryAsync(decryptedData);

                yield return bundleLoadRequest;
                // The array reference is dropped before GC.Collect, so the decrypted copy can be
                // reclaimed after the bundle is created.
                decryptedData = null;
                // Success means Unity returned a bundle. The promise is resolved before the log
                // line below is written.
                promise.SetResult(new AssetBundleResult(bundleLoadRequest.assetBundle != null, bundleLoadRequest.assetBundle, abname));
                System.GC.Collect();
            }
            else
            {
                promise.SetResult(new AssetBundleResult(false, null, abname));
            }

            MyLog.log.DebugFormat("[记时(百科)]开始Load解密后AB包的数据{0}", fullpath);
        }
        else
        {
            MyLog.log.ErrorFormat("指定的AB包不存在{0}", abname);
            // Waiting one frame means a missing file is also reported after this call returns, as
            // the success path is.
            yield return null;
            promise.SetResult(new AssetBundleResult(false, null, abname));
        }
    }
    


}
