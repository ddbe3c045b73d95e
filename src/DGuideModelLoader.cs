/*
 * Gives the base model loader a zero position offset, the bundle path from the downloader in the
 * context, and the root name modelroot_dguide, which HotAreaModelManager.setCanUse looks up.
 * Completion publishes DGuideModelLoadCompleteMessage, and progress goes to the UI manager.
 */
using UnityEngine;

public class DGuideModelLoader : ABModelLoaderBase, IDGuideModelLoader
{
    protected override void beforeLoad()
    {
        //设置位置偏移量为(0,0,0)
        initPosOffset = new Vector3(0, 0, 0);
    }

    protected override string getABFullPath()
    {
        return ContextToolsForDiseaseGuide.getModule<IDGuideABDownloader>().getFullPath();
    }

    protected override string getRootName()
    {
        return "modelroot_dguide";
    }

    protected override void OnLoadABComplete()
    {
        MessageManager.getInstance().Publish(new DGuideModelLoadCompleteMessage(this));
    }

    protected override void OnMeshLoadComplete(MeshFilter mesh)
    {

    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsForDiseaseGuide.getModule<IDGuideUIManager>().updateProgress(GetType().Name, s);
    }
}
