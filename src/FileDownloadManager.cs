using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Loxodon.Framework.Messaging;

/// <summary>
/// Bridges the stage after atlas data is read. It downloads the bundles into the cache folder when
/// SceneLoader_Pedia.showPediaUseDownload is set; otherwise it signals download complete at once
/// and relies on bundles already being in the cache folder.
/// </summary>
public class FileDownloadManager : MonoBehaviour, IFileDownloadManager, IDisposable
{
    private List<IDisposable> messageHandlers = new List<IDisposable>(); // 消息订阅处理器集合
    
    /*
      *
      * 初始化, 注册消息订阅
      *
      */
    public void init()
    {
        // Must be called before loadAtlasData, or the read-complete message has no subscriber.
        this.registMessagers();
    }

    /*
        *
        * 创建唯一的实例(单例模式)
        *
        */
    public static FileDownloadManager create(GameObject node = null)
    {
        if (node == null)
        {
            node = new GameObject("FileDownloadManager");
        }

        if (node.GetComponent<FileDownloadManager>() == null)
        {
            return node.AddComponent<FileDownloadManager>();
        }
        else
        {
            return node.GetComponent<FileDownloadManager>();
        }
    }


    /*
     *
     * Dispose唯一实例(单例模式)
     *
     */
    void IDisposable.Dispose()
    {
        foreach (IDisposable handler in this.messageHandlers)
            handler.Dispose();
        this.messageHandlers.Clear();

        GameObject.Destroy(gameObject);
    }

    /*
     *
     * 注册消息接口：
     * 1. 订阅所有名词数据读取完成的消息
     *
     */
    private void registMessagers()
    {
        IDisposable subscriptionOfAtlasDataReadComplete = MessageManager.getInstance().Subscribe<AtlasDataReadCompleteMessage>(OnAtlasDataReadComplete);
        messageHandlers.Add(subscriptionOfAtlasDataReadComplete);
    }

    /*
        *
        * 接受消息：名词数据读取完成后，
        *           不下载AB包，直接发送下载完成消息
        *
        */
    private void OnAtlasDataReadComplete(AtlasDataReadCompleteMessage message)
    {
        MyLog.log.DebugFormat("OnAtlasDataReadComplete called! parameter={0}", message);
        // With the loader's download switch on, the bundles are downloaded into the cache first;
        // otherwise AssetBundleManager reads whatever files are in the cache.
        if (GameObject.FindObjectOfType<SceneLoader_Pedia>().showPediaUseDownload) { startDownload(); return; }
        MessageManager.getInstance().Publish(new ABDownloadCompleteMessage(this));
    }

    //! 下载模型AB包并写入设备磁盘
    private void startDownload() {
        // 名词详情数据集
        List<AtlasInfo> atlasInfos = GameObject.FindObjectOfType<PediaContextManager>().getContext().GetContainer().Resolve<IAtlasDataManager>().getAtlasInfoDatas();

        // 模型的总数
        int totalLoadCount = 0;
        foreach (AtlasInfo info in atlasInfos)
        {
            // Every ablist entry is counted, including repeated codes, because each entry gets its
            // own download below.
            totalLoadCount = totalLoadCount + info.ablist.Length;
        }
        // AB包加载：
        // 逐一读取数据集中的AB信息，发起AB数据下载
        foreach (AtlasInfo info in atlasInfos)
        {
            for (int i = 0; i < info.ablist.Length; i++)
            {
                downloadFile(info.ablist[i].abCode, info.ablist[i].url, (s)=> 
                {
                    totalLoadCount--;
                    MyLog.log.DebugFormat("AB包{0}下载完毕！",s);

                    // The completion message is sent once the last pending download reports back.
                    if (totalLoadCount <= 0) 
                    {
                        // All done
                        MyLog.log.DebugFormat("所有AB包下载完毕！");

                        // 发送下载完成消息
                        MessageManager.getInstance().Publish(new ABDownloadCompleteMessage(this));
                    }

                });
            }
        }
    }

    //! 下载一个模型AB包,并写入设备磁盘
    private void downloadFile(string abcode, string url, Action<string> onComplete = null) {
        // 下载目录
        string fullPath = Path.Combine(Application.persistentDataPath, AssetBundleManager.ABCachePathName, abcode);

        // The url in the record is relative and is appended to the domain root.
        string serverroot = PropertiesManager.Instance.getDomainUrl();

        this.StartCoroutine(WebRequestTools.HttpDownloadFile(serverroot + url, fullPath, DownFileWriteType.NoChange, (s,size)=> 
        {
            // 下载完成回调
            if (onComplete != null) {
                onComplete(s);
            }
        }));

    }
}
