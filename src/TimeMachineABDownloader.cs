/*
 * Configures the shared asset-bundle downloader for the time machine model: the bundle code,
 * display name and prefs key. When the download finishes it publishes
 * TimeMachineABCompleteMessage, and the flow controller answers that message by loading the model.
 * Download progress is forwarded to the UI2D manager under this class's name.
 */
using UnityEngine;

using System;

using Loxodon.Framework.Messaging;
using LitJson;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using Loxodon.Log;
using Rectangle = UnityEngine.Rect;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Loxodon.Framework.Asynchronous;
using UnityEngine.Networking;
using System.Security.Cryptography;
 
public class TimeMachineABDownloader : AssetBundleDownloaderBase, ITimeMachineABDownloader, IDisposable
{
    string abcode="timemachinemodel";
    /// <summary>
    /// Called by the model loader to locate the bundle it loads from.
    /// </summary>
    public string getFullPath()
    {
        return getFullABPath(abcode);
    }

    protected override string getABCode()
    {
        return abcode;
    }

    protected override string getChineseName()
    {
        return "时光机";
    }

    protected override string getPrefKeys()
    {
        return PrefKeys.TimeMachinePlayerModelParam;
    }

    protected override void OnDownloadComplete(string s)
    {
        MyLog.log.DebugFormat("时光机AB包文件下载完毕！{0}",s);
        MessageManager.getInstance().Publish(new TimeMachineABCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        // The step name is the type name, the same key updateTotalProgress uses when this
        // downloader is a message's sender.
        ContextToolsForTimeMachinePlayer.getModule<ITimeMachineUI2DManager>().updateProgress(GetType().Name, s);
    }
}
