/*
 * A bundle downloader for the code "hypertension" that stores its parameters under
 * PrefKeys.DiseasePlayerModelParam. On completion it publishes HighBloodABCompleteMessage, and
 * DiseasePlayerFlowController then starts the model load.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class HighbloodABDownloader : AssetBundleDownloaderBase, IHighbloodABDownloader
{
    private string abcode = "hypertension";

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
        return "高血压";
    }

    protected override string getPrefKeys()
    {
        return PrefKeys.DiseasePlayerModelParam;
    }

    protected override void OnDownloadComplete(string s)
    {
        MyLog.log.DebugFormat("高血压血管AB包文件下载完毕！{0}", s);
        MessageManager.getInstance().Publish(new HighBloodABCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        // Progress is reported under the type name "HighbloodABDownloader", the same key
        // updateTotalProgress later sets to 1.
        ContextToolsForDiseasePlayer.getModule<IBloodUI2DManager>().updateProgress(this.GetType().Name, s);
    }
}
