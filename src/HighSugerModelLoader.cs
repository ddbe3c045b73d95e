/*
 * Points the shared model loader at the high-sugar bundle and root name. The bundle path comes
 * from the downloader registered in the HighSuger context. The root name must match the one the
 * flow controller and DangerIconStatUpdater look up.
 */
using UnityEngine;

public class HighSugerModelLoader : ABModelLoaderBase, IHighSugerModelLoader
{
    protected override void beforeLoad()
    {
        initPosOffset = new Vector3(0f,0f,0f);
    }

    protected override string getABFullPath()
    {
        return ContextToolsForHighSuger.getModule<IHighSugerABDownloader>().getFullPath();
    }
    
    protected override string getRootName()
    {
        return "modelroot_HighSuger";
    }

    protected override void OnLoadABComplete()
    {
        // With this object as sender, updateTotalProgress marks the HighSugerModelLoader step
        // done.
        MessageManager.getInstance(MessagerType.GaoXueTang).Publish<HighSugerModelLoadCompleteMessage>(new HighSugerModelLoadCompleteMessage(this));
    }

    protected override void OnMeshLoadComplete(MeshFilter mesh)
    {
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().updateProgress(this.GetType().Name, s);
    }
}
