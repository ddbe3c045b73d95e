/*
 * Loads the gender-specific real-human model bundle through the ABModelLoaderBase hooks. After
 * loading it hides the root, gives the model an animator controller for the stored gender and
 * publishes RealHumanModelLoadCompleteMessage. The bundle path comes from IRealHumanABManager for
 * the gender set by setGender. beforeLoad subscribes to the deform-complete message, whose handler
 * does nothing, and the mesh and scale-animation hooks are empty.
 */
using System;
using System.Collections.Generic;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Contexts;
using UnityEngine;

public class RealHumanModelLoadManager : ABModelLoaderBase, IRealHumanModelLoadManager
{
    private Gender m_Gender;

    private List<IDisposable> messageHandlers = new List<IDisposable>();

    private ModelRenderEffect Setting;

    private GameObject rootnode;

    private void registMessages()
    {
        // Earlier subscriptions are disposed before the list is cleared, which ends them rather
        // than just forgetting them.
        messageHandlers.ForEach(h => h.Dispose());
        messageHandlers.Clear();
        var subscription = MessageManager.getInstance()
            .Subscribe<ApplyRealHumenDeformDataCompleteMessage>(OnApplyRealHumenDeformDataComplete);
        messageHandlers.Add(subscription);
    }

    private void OnApplyRealHumenDeformDataComplete(ApplyRealHumenDeformDataCompleteMessage message)
    {
    }


    public void setGender(Gender gen)
    {
        m_Gender = gen;
    }

    protected override string getABFullPath()
    {
        return ContextToolsMain.getModule<IRealHumanABManager>().getFullPath(m_Gender);
    }

    protected override string getRootName()
    {
        return "modelroot_real";
    }

    public GameObject getRootNodeObject()
    {
        // GameObject.Find only returns active objects, so the root must be found while it is still
        // active. OnLoadABComplete calls this before deactivating the root, which fills the cache.
        // A destroyed root compares equal to null, so it is searched for again.
        if (rootnode == null)
        {
            rootnode = GameObject.Find(getRootName());
        }

        return rootnode;
    }

    protected override void OnLoadABComplete()
    {
        MyLog.log.DebugFormat("小倩采臣模型加载完毕");

        // From here on the cached reference is the only way to reach the root, because Find skips
        // inactive objects.
        getRootNodeObject().SetActive(false);


        RuntimeAnimatorController controller;

        if (m_Gender == Gender.Male)
        {
            // Takes the first active ModelRenderEffect that Unity finds and reads the controller
            // for the current gender from it.
            controller = GameObject.FindObjectOfType<ModelRenderEffect>().maleController;
        }
        else
        {
            controller = GameObject.FindObjectOfType<ModelRenderEffect>().femaleController;
        }

        // includeInactive is true because the root was just deactivated. Only the first Animator
        // in the hierarchy receives the controller.
        getRootNodeObject().GetComponentInChildren<Animator>(true).runtimeAnimatorController = controller;

        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);


        MessageManager.getInstance().Publish(new RealHumanModelLoadCompleteMessage(this));
    }

    public void playScaleAnimation()
    {
    }

    protected override void beforeLoad()
    {
        // Subscribes on each load after disposing and clearing the old subscriptions, so repeated
        // loads keep one handler.
        registMessages();
    }

    protected override void OnMeshLoadComplete(MeshFilter meshfilter)
    {
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, s);
    }
}
