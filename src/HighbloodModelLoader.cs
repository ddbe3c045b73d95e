/*
 * Loads the model from the bundle path the downloader reports, under a root named
 * "modelroot_DPlayer", with zero position offset. It publishes HighBloodModelLoadCompleteMessage
 * when done.
 */
using Loxodon.Framework.Messaging;
using UnityEngine;

public class HighbloodModelLoader : ABModelLoaderBase, IHighbloodModelLoader
{
    protected override void beforeLoad()
    {
        initPosOffset = new Vector3(0, 0, 0);
    }

    protected override string getABFullPath()
    {
        return ContextToolsForDiseasePlayer.getModule<IHighbloodABDownloader>().getFullPath();
    }

    protected override string getRootName()
    {
        return "modelroot_DPlayer";
    }

    protected override void OnLoadABComplete()
    {
        MessageManager.getInstance().Publish(new HighBloodModelLoadCompleteMessage(this));
    }

    protected override void OnMeshLoadComplete(MeshFilter mesh)
    {
    }

    protected override void OnUpdateProgress(float s)
    {
        // Progress is keyed by "HighbloodModelLoader", matching the sender name that
        // updateTotalProgress uses on completion.
        ContextToolsForDiseasePlayer.getModule<IBloodUI2DManager>().updateProgress(this.GetType().Name, s);
    }
}
