/*
 * Loads model prefabs from an AssetBundle file on disk and places instances under a root scene
 * object that is found by name. A subclass supplies the root name, the bundle path and the
 * progress and completion hooks. loadIndvidualModelFromAB first destroys the root's current
 * children and waits for Resources.UnloadUnusedAssets. It then runs the doLoadAB coroutine, which
 * reuses an already loaded bundle or reads, decrypts and loads the file, then instantiates each
 * prefab and hands each MeshFilter to the subclass. LoadingPath tracks paths in flight, so a
 * second request for a path that is still loading is dropped.
 */
using UnityEngine;
using System;
public abstract class ABModelLoaderBase:MonoBehaviour
{


    /// <summary>
    /// Local position set on each instance after it is parented with worldPositionStays false, so
    /// the offset is measured from the root node.
    /// </summary>
    protected Vector3 initPosOffset = new Vector3(0, -0.9f, 0);

    /// <summary>
    /// Euler angles turned into each instance's local rotation; 180 about y turns a model's forward
    /// from +z to -z relative to the root.
    /// </summary>
    private Vector3 initRotation = new Vector3(0, 180, 0);



    /// <summary>
    /// Cached root object. Start fills it, and getModelRootGameObject repeats the lookup while it
    /// is still null.
    /// </summary>
    protected GameObject m_ModelRootNode;
	// Use this for initialization
	protected void Start () {
            m_ModelRootNode = GameObject.Find(getRootName());
	}

    protected abstract string getRootName();
    protected abstract string getABFullPath();


    protected abstract void OnLoadABComplete();
    protected abstract void beforeLoad();
    protected abstract void OnMeshLoadComplete(MeshFilter meshfilter);
    protected abstract void OnUpdateProgress(float s);

	/// <summary>
	/// Repeats GameObject.Find only while the cache is null. GameObject.Find sees only active
	/// objects, so the cache stays null until an active object with that name exists.
	/// </summary>
	public GameObject getModelRootGameObject() {
	
    if (m_ModelRootNode==null) {
			m_ModelRootNode = GameObject.Find(getRootName());
		}
		return m_ModelRootNode;
	}



    /// <summary>
    /// Paths whose load is in progress; only the key matters and the value string is unused.
    /// doLoadAB adds the key before any work, and removes it on the missing-file branch and after
    /// instancing ends.
    /// </summary>
    System.Collections.Generic.Dictionary<string, string> LoadingPath = new System.Collections.Generic.Dictionary<string, string>();
    /// <summary>
    /// 加载独立的模型，从之前下载好的AB包中
    /// </summary>
    public void loadIndvidualModelFromAB()
    {

        // The subclass hook runs first, before the old models are destroyed.
        beforeLoad();

        string abpath = getABFullPath();

        // Called only to fill m_ModelRootNode, which destroyModels and the instancing step both
        // read.
        getModelRootGameObject();

        MyLog.log.DebugFormat("加载AB包目录{0}", abpath);
        // The new load starts only in destroyModels' callback, after UnloadUnusedAssets has
        // finished, so the old instances are gone before the new ones are added.
        destroyModels(() =>
        {


            StartCoroutine(doLoadAB(abpath, true, () =>
            {
                MyLog.log.DebugFormat("AB模型加载完毕:{0}", abpath);
                OnLoadABComplete();

            }));
        });



    
    }

    /// <summary>
    /// Coroutine. If the path is already loading, it returns at once without calling OnLoadSuccess.
    /// Otherwise it takes the prefabs from a loaded bundle with a matching name, or reads, decrypts
    /// and loads the file, then instantiates them. A missing file logs an error and still calls
    /// OnLoadSuccess, so the caller's completion runs with no models added.
    /// </summary>
    System.Collections.IEnumerator doLoadAB(string fullpath, bool needDecrypt = false, Action OnLoadSuccess = null)
    {
        if (LoadingPath.ContainsKey(fullpath)) {

            yield break;
        }

        LoadingPath.Add(fullpath, "");

        GameObject[] prefabs = null;
        foreach (AssetBundle ab in AssetBundle.GetAllLoadedAssetBundles())
        {

            if (ab == null)
            {
                MyLog.log.ErrorFormat("已存在的Assetbundle项得到返回值是null");

                // A null entry ends the scan, so later loaded bundles are not compared and the
                // file is read from disk instead.
                break;

            }


            // Matches a bundle already in memory by its last path segment with '_' turned into
            // '-', compared with the file name of fullpath. Loading the same file again would fail
            // while that bundle stays loaded.
            string short_ABname = ab.name.Replace('_', '-');
            int cutindex = short_ABname.LastIndexOf('/');
            // Example: ab.name "models/body_a" becomes "models/body-a" and then "body-a", which
            // matches a fullpath whose file name is "body-a".
            if (cutindex >= 0) short_ABname = short_ABname.Substring(cutindex + 1);
            MyLog.log.DebugFormat("已加载的的AssetBundle={0}，fullpath={1}, aftercut={2}", ab.name, fullpath, short_ABname);


            //存在正在hold的AB包
            if (System.IO.Path.GetFileName(fullpath) == short_ABname)
            {


                prefabs = ab.LoadAllAssets<GameObject>();

                break;
            }

        }

        if (prefabs == null)
        {

            if (System.IO.File.Exists(fullpath))
            {

                MyLog.log.DebugFormat("[记时]开始读取AB包的数据{0}", fullpath);
                byte[] decryptedData = null;
                // Progress is reported at fixed points: 0.3 after the read, 0.6 after decryption
                // and 0.8 after the bundle is loaded.
                yield return FileRead.ReadStreamingFileAsync(fullpath, (abdata) =>
                {

                    OnUpdateProgress(0.3f);
                    // Only the decrypt branch fills decryptedData. With needDecrypt false no bundle is
                    // built, prefabs stays null, and the foreach below throws.
                    if (needDecrypt)
                    {
                        MyLog.log.DebugFormat("[记时]开始解密AB包的数据{0}", fullpath);
                        abdata = SimpleEncryption.XORDecrypt(abdata, GlobalConstant.AESKey);
                        decryptedData = abdata;
                        OnUpdateProgress(0.6f);
                        MyLog.log.DebugFormat("[记时]结束解密AB包的数据{0}容量{1}", fullpath, abdata.Length / 1048576.0f);
                    }

                });
                if (decryptedData != null)
                {
                    AssetBundleCreateRequest bundle = AssetBundle.LoadFromMemoryAsync(decryptedData);
                    yield return bundle;
                    // The bundle is kept loaded, so a later load of the same path is served by the
                    // scan above. Data that is no bundle gives no prefabs, and the load still ends.
                    prefabs = bundle.assetBundle == null ? new GameObject[0] : bundle.assetBundle.LoadAllAssets<UnityEngine.GameObject>();
                    decryptedData = null;
                    // The captured decryptedData variable is cleared on the line above, so this
                    // collection can reclaim the decrypted buffer, whose size the log above
                    // reports in MB (length / 1048576).
                    GC.Collect();
                    OnUpdateProgress(0.8f);

                }


                MyLog.log.DebugFormat("[记时]开始Load解密后AB包的数据{0}", fullpath);




            }
            else
            {
                MyLog.log.ErrorFormat("指定的AB包不存在{0}", fullpath);
                LoadingPath.Remove(fullpath);
                if (OnLoadSuccess != null) OnLoadSuccess();
                yield break;
            }

        }

        foreach (var p in prefabs)
        {

            GameObject instance = GameObject.Instantiate<GameObject>(p);

            // With worldPositionStays false, the instance is placed in the root's local space
            // before the offset and rotation below are applied.
            instance.transform.SetParent(m_ModelRootNode.transform, false);


            // Gives the instance the prefab's name, replacing the "(Clone)" name that Instantiate
            // assigns.
            instance.name = p.name;

            instance.transform.localPosition = initPosOffset;
            instance.transform.localRotation = Quaternion.Euler(initRotation);

            MeshFilter[] meshFilters = instance.GetComponentsInChildren<MeshFilter>();

            for (int i = 0; i < meshFilters.Length; i++)
            {
                // The subclass is called once for each MeshFilter on the instance and its active
                // children.
                OnMeshLoadComplete(meshFilters[i]);

            }

        }

        LoadingPath.Remove(fullpath);
        MyLog.log.DebugFormat("[记时]结束读取AB包的数据{0}", fullpath);


        if (OnLoadSuccess != null)
        {
            OnLoadSuccess();

        }
    }


    /// <summary>
    /// 准备废弃，交还同一管理，任何组件的退出，均要销毁自己的根节点而不是DestryChild
    /// </summary>
    public void Dispose()
    {
        // Destroys this component's own GameObject only after the models are destroyed and the
        // unused-asset unload has finished.
        destroyModels(() => { Destroy(gameObject); });
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so childCount does not shrink during
    /// the loop and each index stays valid. onEnd runs after UnloadUnusedAssets completes.
    /// </summary>
    public void destroyModels( Action onEnd)
    {
        
        if (m_ModelRootNode.transform.childCount > 0)
        {
            for (int i = 0; i < m_ModelRootNode.transform.childCount; i++)
            {
                GameObject.Destroy(m_ModelRootNode.transform.GetChild(i).gameObject);

            }




        }
        //卸载弃用的资源 ，确保取消该组件存在的模型资源
        StartCoroutine(unloadAssetAsync(() =>
        {
            if (onEnd != null) onEnd();
        }));
    }

    System.Collections.IEnumerator unloadAssetAsync(Action onEnd)
    {
        yield return Resources.UnloadUnusedAssets();
        if (onEnd!=null)
        {
            onEnd();
        }

    }
    /// <summary>
    /// 设置模型根节点的显影
    /// </summary>
    /// <param name="isActive"></param>
    public void setModelActive(bool isActive)
    {


        // Toggles only the direct children of the root. The root itself is left as it is, and
        // models instantiated later are not affected by this call.
        for (int i = 0; i < m_ModelRootNode.transform.childCount; i++)
        {
            m_ModelRootNode.transform.GetChild(i).gameObject.SetActive(isActive);

        }

    }

}
