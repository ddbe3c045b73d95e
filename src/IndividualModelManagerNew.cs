/*
 * Loads a gender-specific body model from an asset bundle through the ABModelLoaderBase hooks,
 * gives each loaded mesh a single shared material and reports load progress to the UI. setGender
 * has to be called before loading, because getABFullPath asks the IIndividualABManagerNew module
 * for the path that matches the stored gender. beforeLoad looks up the ModelRenderEffect once, and
 * OnMeshLoadComplete then uses it for every mesh. OnLoadABComplete sets this step's progress to 1
 * and publishes IndividualModelLoadCompleteMessage.
 */
using System;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using UnityEngine;

public class IndividualModelManagerNew : ABModelLoaderBase, IIndividualModelManagerNew
{
    private Gender m_Gender;

    private ModelRenderEffect Setting;

    private string omit = "#assist#";

    public void setGender(Gender gen)
    {
        m_Gender = gen;
    }


    protected override string getABFullPath()
    {
        return ContextToolsMain.getModule<IIndividualABManagerNew>().getFullPath(m_Gender);
    }

    protected override string getRootName()
    {
        return "modelroot";
    }

    public GameObject getRootNodeObject()
    {
        return m_ModelRootNode;
    }

    protected override void OnLoadABComplete()
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);

        MessageManager.getInstance().Publish(new IndividualModelLoadCompleteMessage(this));
    }

    public void playScaleAnimation()
    {
        // Only the first child of the root is checked for an Animation, and GetChild(0) needs the
        // root to have at least one child.
        Animation anim = getRootNodeObject().transform.GetChild(0).GetComponent<Animation>();

        if (anim == null)
        {
            MyLog.log.DebugFormat("X光人体未找到动画组件");
            return;
        }

        anim.Play("IndividualFatAnimation");
    }

    protected override void beforeLoad()
    {
        // The lookup runs once per load, and the result is kept for all later OnMeshLoadComplete
        // calls of that load.
        Setting = GameObject.Find("ModelRenderEffectSetting").GetComponent<ModelRenderEffect>();
    }

    protected override void OnMeshLoadComplete(MeshFilter meshfilter)
    {
        // The layer is set before the name check, so meshes that are skipped below are still moved
        // to layer 11.
        meshfilter.gameObject.layer = 11;

        // Meshes whose name contains the omit marker keep their own materials and are not backed
        // up.
        if (meshfilter.gameObject.name.Contains(omit))
        {
            return;
        }


        if (Setting != null)
        {
            Material pureMtr = Setting.getPureMaterial();

            Material[] backup = meshfilter.GetComponent<MeshRenderer>().materials;

            // The current materials are handed to Setting under the object's name before they are
            // replaced below.
            Setting.backupDefaultMtrs(meshfilter.gameObject.name, backup);

            // Keeps the slot count: for example, a renderer with 3 materials gets an array of 3
            // references to the same pure material.
            Material[] newMtrs = new Material[backup.Length];

            for (int i = 0; i < backup.Length; i++)
            {
                newMtrs[i] = pureMtr;
            }

            meshfilter.GetComponent<MeshRenderer>().materials = newMtrs;
        }
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, s);
    }
}
