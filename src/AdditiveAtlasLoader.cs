/*
 * Adds extra atlases to the running scene. It fetches an atlas's bundle list over HTTP, loads each
 * bundle from the local cache after AES decryption, and instantiates model bundles under
 * AllModelRoot. Art bundles (category 02) load first, then all other categories; when the last one
 * finishes, NodeTools rescans the scene and onLoadComplete fires with the atlas code. One counter
 * shared by both batches drives onPercentUpdate and loadPercentDic. init must run before any load,
 * since it sets the cache path and model root and seeds the loaded set with the scene's own atlas
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Services;

public class AdditiveAtlasLoader : MonoBehaviour, IAdditiveAtlasLoader
{
    private string ABCachePath;
    private Transform AllModelRoot;
    /// <summary>
    /// Called with the atlas code once every bundle of that atlas has been handled, failed ones
    /// included.
    /// </summary>
    public System.Action<string> onLoadComplete;
    /// <summary>
    /// Called after each bundle with the atlas code and the fraction handled so far, from 0 up to
    /// 1.
    /// </summary>
    public System.Action<string, float> onPercentUpdate;

    public void init()
    {
        ABCachePath = Path.Combine(Application.persistentDataPath, AssetBundleManager.ABCachePathName);
        AllModelRoot = GameObject.Find("AllModelRoot").transform;
        loadExistAtlas.Clear();
        loadPercentDic.Clear();
        // Marking the scene's own atlases as loaded keeps loadAtlasAddtive from fetching them
        // again.
        string[] existAtlas = FindObjectOfType<SceneLoader_Pedia>().PediaAtlasNames;
        for (int i = 0; i < existAtlas.Length; i++)
        {
            loadExistAtlas.Add(existAtlas[i], "");
        }
    }

    /// <summary>
    /// 已经加载过的名词名称
    /// </summary>
    private Dictionary<string, string> loadExistAtlas = new Dictionary<string, string>();

    /// <summary>
    /// 各个附加名词库的加载进度
    /// </summary>
    public Dictionary<string, float> loadPercentDic = new Dictionary<string, float>();

    /// <summary>
    /// True as soon as a load has been requested, not only after its bundles finish.
    /// </summary>
    public bool isAtlasHasLoaded(string name)
    {
        return loadExistAtlas.ContainsKey(name);
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller affect which atlases count as
    /// loaded.
    /// </summary>
    public Dictionary<string, string> AllLoadAtlas()
    {
        return loadExistAtlas;
    }

    public void Dispose()
    {
        loadExistAtlas.Clear();
    }

    public void loadAtlasAddtive(string atlasname)
    {
        if (loadExistAtlas.ContainsKey(atlasname))
        {
            MyLog.log.DebugFormat("该名词已经家在过！名称={0}", atlasname);
            return;
        }

        // The name is recorded before the request is sent, so repeated calls during the download
        // are ignored; if the request fails the name stays recorded.
        loadExistAtlas.Add(atlasname, "");
        string atlasdetailurl = PropertiesManager.Instance.getAtlasDetailUrl();

        string atlasdetailparam = PropertiesManager.Instance.getAtlasDetailParam();

        SceneLoader_Pedia loader = FindObjectOfType<SceneLoader_Pedia>();
        // The parameter template receives the atlas name, the scene's Pedia version and the
        // platform string as its arguments 0, 1 and 2.
        string url = atlasdetailurl + "?" + string.Format(atlasdetailparam,
            atlasname, loader.PediaVersion, AtlasDataManager.getPediaPlatform());

        StartCoroutine(WebRequestTools.HttpGet(url,
            (string response) =>
            {
                AtlasInfo atlasInfo = AtlasDataManager.anyliseResult(response);
                loadABs(atlasInfo);
            },
            (string error) =>
            {
                MyLog.log.Error(error);
            }));
    }

    private void loadABs(AtlasInfo info)
    {
        //分为模型类型加载和  文物类型和绘画类型的加载
        List<AtlasABInfo> artsABs = new List<AtlasABInfo>();
        List<AtlasABInfo> modelABs = new List<AtlasABInfo>();
        // Counts the bundles of both batches, so the shared counter reaches exactly 1 at the end;
        // with 3 art and 5 model bundles, the sixth finished bundle reports 6/8 = 0.75.
        float totalCnt = info.ablist.Length;
        for (int j = 0; j < info.ablist.Length; j++)
        {
            switch (info.ablist[j].category)
            {
                //骨骼
                case "01":
                    modelABs.Add(info.ablist[j]);
                    break;

                case "02":
                    artsABs.Add(info.ablist[j]);
                    break;

                case "03":
                    modelABs.Add(info.ablist[j]);
                    break;

                default:
                    modelABs.Add(info.ablist[j]);
                    break;
            }
        }

        //进度信息的追踪
        float loadedcount = 0;
        float percent = 0;
        // The model batch starts only from the art batch's completion callback, so every art
        // bundle finishes before any model bundle begins loading.
        loadABByList(artsABs, () =>
        {
            loadABByList(modelABs,
                () =>
                {
                    MyLog.log.DebugFormat("追加加载的AB加载完毕了");
                    // Rescans AllModelRoot so the newly instantiated models join the NodeTools
                    // mesh buffer.
                    NodeTools.Instance.initAllData();
                    if (onLoadComplete != null)
                    {
                        onLoadComplete(info.atlasCode);
                    }
                },
                () =>
                {
                    loadedcount++;
                    percent = loadedcount / totalCnt;
                    updateLoadPercent(info.atlasCode, percent);
                    if (onPercentUpdate != null)
                    {
                        onPercentUpdate(info.atlasCode, percent);
                    }
                });
        }, () =>
        {
            loadedcount++;
            percent = loadedcount / totalCnt;
            updateLoadPercent(info.atlasCode, percent);
            if (onPercentUpdate != null)
            {
                onPercentUpdate(info.atlasCode, percent);
            }
        });
    }

    private void updateLoadPercent(string name, float percent)
    {
        if (loadPercentDic.ContainsKey(name))
        {
            loadPercentDic[name] = percent;
        }
        else
        {
            loadPercentDic.Add(name, percent);
        }
        MyLog.log.DebugFormat("追加名词当前加载进度:code={0}, percent={1}", name, loadPercentDic[name]);
    }

    /// <summary>
    /// 遍历加载ab包
    /// </summary>
    /// <param name="ablist"></param>
    private void loadABByList(List<AtlasABInfo> ablist, Action onComplete = null, Action onUpdateStatus = null)
    {
        // With an empty list the loop never runs, so onComplete is called at once.
        int listcount = ablist.Count;
        if (listcount == 0 && onComplete != null) onComplete();
        // All bundles in the list are started at once; each completion callback decrements
        // listcount, and onComplete runs when it reaches zero.
        for (int l = 0; l < ablist.Count; l++)
        {
            ABType type = AssetBundleManager.getABTypeFromCode(ablist[l].category);
            loadAssetBundle(type, ablist[l].abCode, (string name) =>
            {
                MyLog.log.DebugFormat("追加加载AB包完毕{0}", name);
                if (onUpdateStatus != null)
                {
                    onUpdateStatus();
                }
                if (--listcount <= 0)
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            });
        }
    }

    private void loadAssetBundle(ABType type, string abname, Action<string> onComplete)
    {
        MyLog.log.DebugFormat("开始读取AB包,ABName={0}", abname);

        // first,check
        AssetBundle[] abarr = System.Linq.Enumerable.ToArray(AssetBundle.GetAllLoadedAssetBundles());
        // Any loaded bundle whose string form contains abname counts as already loaded, and the
        // callback fires at once without reading the file.
        foreach (AssetBundle ab in abarr)
        {
            if (ab.ToString().Contains(abname))
            {
                MyLog.log.DebugFormat("已经被加载过的AB包={0}", ab);
                if (onComplete != null)
                {
                    onComplete(abname);
                }
                return;
            }
        }
        var task = startTask(abname);
        task.Callbackable().OnCallback((IAsyncResult<AssetBundleResult> r) =>
        {
            if (r.Result.isSuccess)
            {
                doInitAB(type, r.Result.bundle);
            }
            else
            {
                MyLog.log.DebugFormat("AB未加载:{0}", r.Result.name);
            }
            // The callback runs whether loading succeeded or not, so the batch counter in
            // loadABByList still reaches zero after a failure.
            if (onComplete != null)
            {
                onComplete(abname);
            }
        });
    }

    private IAsyncResult<AssetBundleResult> startTask(string abname)
    {
        AsyncResult<AssetBundleResult> promise = new AsyncResult<AssetBundleResult>(true);
        StartCoroutine(DoTask(promise, abname, true));
        return promise;
    }

    private IEnumerator DoTask(IPromise<AssetBundleResult> promise, string abname, bool needDecrypt = false)
    {
        string ABFilePath = Path.Combine(ABCachePath, abname);

        if (File.Exists(ABFilePath))
        {
            byte[] src = File.ReadAllBytes(ABFilePath);
            if (needDecrypt)
            {
                // A null result from decryption is handled below as a failed load.
                src = AESEncryption.Decrypt(src, GlobalConstant.AESKey);
            }

            if (src == null)
            {
                promise.SetResult(new AssetBundleResult(false, null, abname));
                yield break;
            }

            AssetBundleCreateRequest abr = AssetBundle.LoadFromMemoryAsync(src);
            yield return abr;
            // Dropping the byte array and collecting frees the raw copy once Unity has built the
            // bundle from it.
            src = null;
            GC.Collect();
            promise.SetResult(new AssetBundleResult(abr.assetBundle != null, abr.assetBundle, abname));
        }
        else
        {
            MyLog.log.ErrorFormat("指定的AB包不存在{0}", abname);
            yield return null;
            promise.SetResult(new AssetBundleResult(false, null, abname));
        }
    }

    private void doInitAB(ABType type, AssetBundle ab)
    {
        MyLog.log.DebugFormat("Load AB Complete:{0}", ab.name);

        // Art bundles only have their assets loaded into memory; nothing is instantiated for them.
        if (type == ABType.Arts)
        {
            //加载图片和模型AB包的数据，然后将他们都显示在对应的地方
            ab.LoadAllAssets();
            return;
        }
        GameObject[] models = ab.LoadAllAssets<GameObject>();
        foreach (var item in models)
        {
            GameObject go = Instantiate(item);
            go.transform.SetParent(AllModelRoot, false);
            // Instantiate appends (Clone) to the name, and restoring the prefab name keeps
            // name-based lookups working, such as NodeTools matching renderers to Pedia entries.
            go.name = item.name;
        }
    }
}

/// <summary>
/// Outcome of one bundle load: the success flag, the bundle when loaded, and the bundle name used
/// in logs.
/// </summary>
public class AssetBundleResult
{
    public bool isSuccess;
    public AssetBundle bundle;
    public string name;

    public AssetBundleResult(bool _success, AssetBundle _bundle = null, string _name = "")
    {
        isSuccess = _success;
        bundle = _bundle;
        name = _name;
    }
}
