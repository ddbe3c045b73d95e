/*
 * Adapts the base asset-bundle model loader for the time machine: a zero position offset, its own
 * root object name, and a bundle path taken from the downloader. It reports progress to the UI2D
 * manager under its type name and publishes TimeMachineModelLoadCompleteMessage when loading ends.
 */
using System;
using UnityEngine;
using Loxodon.Framework.Messaging;
public class TimeMachineModelLoader : ABModelLoaderBase, ITimeMachineModelLoader, IDisposable
{
    protected override void beforeLoad()
    {
        initPosOffset = new Vector3(0, 0, 0);
    }
    protected override string getRootName()
    {
        return "modelroot_TMPlayer";
    }

    protected override void OnLoadABComplete()
    {
        MessageManager.getInstance().Publish(new TimeMachineModelLoadCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsForTimeMachinePlayer.getModule<ITimeMachineUI2DManager>().updateProgress(GetType().Name, s);
    }

    protected override void OnMeshLoadComplete(MeshFilter meshfilter)
    {
    }

    /// <summary>
    /// The downloader is resolved on each call, so it must already be registered in the context.
    /// </summary>
    protected override string getABFullPath()
    {
        return ContextToolsForTimeMachinePlayer.getModule<ITimeMachineABDownloader>().getFullPath();
    }
}
