/*
 * Configures the shared asset-bundle downloader for the "hyperglycemia" bundle and reports back
 * through the GaoXueTang messenger and the UI manager. Its completion message carries this object
 * as sender, and it reports progress under its type name, which is the same key
 * updateTotalProgress derives from that sender.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class HighSugerABDownloader : AssetBundleDownloaderBase, IHighSugerABDownloader
{
    private string abcode = "hyperglycemia";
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
        return "高血糖";
    }

    protected override string getPrefKeys()
    {
        return PrefKeys.HighSugerModelParam;
    }

    protected override void OnDownloadComplete(string s)
    {
        MyLog.log.DebugFormat("高血糖AB包文件下载完毕！{0}", s);
        // HighSugerFlowController reacts to this message by loading the model from the bundle.
        MessageManager.getInstance(MessagerType.GaoXueTang).Publish(new HighSugerABCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().updateProgress(this.GetType().Name, s);
    }
}
