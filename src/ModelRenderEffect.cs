/*
 * Swaps and restores materials and outline highlights on the child meshes of the scene's model
 * root, which it looks up by name. Awake indexes the inspector-filled config lists by model name.
 * Later calls find children by name under that root. Each effect keeps its own record of what it
 * changed: original materials for highlightModels, a backup table filled through
 * backupDefaultMtrs, the colours replaced by the last restoreDefaultMtrs call, and the objects
 * given an outline. clearHighlight, restoreAllMtrs, clearStroke and the next restoreDefaultMtrs
 * call use these records to undo the change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using System;

public class ModelRenderEffect : MonoBehaviour
{

    public bool useFlash;
    // 纯色闪动
    public Color constantColor = new Color(0.14117648f, 0.3529412f, 1, 1);
    // 渐变闪动
    public Gradient gradient = new Gradient();
    public float flashDuration = 1.0f;
    public SystemCameraDistance Distance;
    public Material pureMtrForApp;
    public Material pureMtrForTouch;
    public Material pureMtrForPlaster;
    public RuntimeAnimatorController maleController;
    public RuntimeAnimatorController femaleController;
    public float deltaY = 0;
    /// <summary>
    /// Indexes the config lists by modelname and finds the model root, falling back to the guide
    /// scene's root when "modelroot" is absent. Dictionary.Add throws on a repeated key, so each
    /// modelname must appear only once per list.
    /// </summary>
    void Awake()
    {
        strokingobjs.Clear();
        highlightobjMtrDic.Clear();
        defaultObjMtrDic.Clear();
        prevColoredMtrDic.Clear();
        configDic.Clear();
        foreach(HighlightMtrConfig config in highlightMaterials)
        {
            configDic.Add(config.modelname, config);
        }

        foreach(TransparentMtrConfig config in transparentMaterials)
        {
            TrsConfigDic.Add(config.modelname
,               config);
        }
        modelroot = GameObject.Find("modelroot");
        if(modelroot == null)
        {
            modelroot = GameObject.Find("modelroot_dguide");
        }
    }

    public List<HighlightMtrConfig> highlightMaterials = new List<HighlightMtrConfig>();

    public List<TransparentMtrConfig> transparentMaterials = new List<TransparentMtrConfig>();
    private Dictionary<string, HighlightMtrConfig> configDic = new Dictionary<string, HighlightMtrConfig>();


    private Dictionary<string, TransparentMtrConfig> TrsConfigDic = new Dictionary<string, TransparentMtrConfig>();

    /// <summary>
    /// Objects given a Highlighter by the last StrokeLoop, so clearStroke can switch exactly those
    /// off.
    /// </summary>
    private List<GameObject> strokingobjs = new List<GameObject>();
    /// <summary>
    /// Original material arrays of highlighted models, keyed by model name; clearHighlight puts
    /// them back.
    /// </summary>
    private Dictionary<string, Material[]> highlightobjMtrDic = new Dictionary<string, Material[]>();

    // 默认Material
    private Dictionary<string, Material[]> defaultObjMtrDic = new Dictionary<string, Material[]>();
    /// <summary>
    /// Materials that were on each renderer just before restoreDefaultMtrs swapped in its backup,
    /// so the next call can undo that swap first.
    /// </summary>
    private Dictionary<Transform, Material[]> prevColoredMtrDic = new Dictionary<Transform, Material[]>();
    GameObject modelroot;
    public void clearAllBuffer()
    {
        highlightobjMtrDic.Clear();
        defaultObjMtrDic.Clear();
        prevColoredMtrDic.Clear();
        strokingobjs.Clear();
        prevColoredMtrDic.Clear();
    }
    /// <summary>
    /// Any earlier highlight is undone first, so highlights never stack. A name without its own
    /// config uses the "#other#" entry, which must exist in highlightMaterials. Every material slot
    /// of the mesh gets its own new Material copied from the config material, so a mesh with 3
    /// slots gets 3 copies.
    /// </summary>
    public void highlightModels(string[] modelnames)
    {
        if(highlightobjMtrDic.Count > 0)
        {
            clearHighlight();
        }
        foreach(string name in modelnames)
        {
            HighlightMtrConfig config;
            if (configDic.ContainsKey(name))
            {
                config = configDic[name];
            }
            else
            {
                config = configDic["#other#"];
            }
            Transform tran = SearchObject.FindChild(modelroot.transform, name);
            if(tran != null)
            {
                // Only the first sighting of a name is saved, so a name repeated in the list keeps
                // its real originals rather than the highlight copies.
                if(!highlightobjMtrDic.ContainsKey(name))
                {
                    highlightobjMtrDic.Add(name, tran.GetComponent<MeshRenderer>().materials);
                }
                int len = tran.GetComponent<MeshRenderer>().materials.Length;
                Material[] materials = new Material[len];
                for(int i=0; i < len; i++)
                {
                    materials[i] = new Material(config.material);
                }
                tran.GetComponent<MeshRenderer>().materials = materials;
            }
        }
    }

    /// <summary>
    /// Turns on the renderer of each named model found under the root and leaves missing names
    /// alone; restoreHiddenstat hands the hiding back to the other model-effect module.
    /// </summary>
    public void tmpShowModels(string[] modelnames)
    {
        foreach (string name in modelnames)
        {
            Transform tran = modelroot.transform.FindChildByBuffer(name);
            if (tran != null)
            {
                if (!tran.gameObject.GetComponent<MeshRenderer>().enabled)
                {
                    tran.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }
    }

    public void restoreHiddenstat()
    {
        ContextToolsMain.getModule<IOtherModelEffectManager>().HidePart();
    }

    public Material getPureMaterial()
    {
        return pureMtrForApp;
    }

    /// <summary>
    /// Two steps: first the renderers changed by the previous call get their pre-swap materials
    /// back and that record is emptied, then each named model with a backup has its current
    /// materials recorded and the backup applied. Passing null or an empty array therefore only
    /// undoes the previous call. A name repeated in one call makes Dictionary.Add throw on the same
    /// transform.
    /// </summary>
    public void restoreDefaultMtrs(string[] modelnames)
    {
        if(prevColoredMtrDic.Keys.Count > 0)
        {
            foreach(Transform tran in prevColoredMtrDic.Keys)
            {
                tran.gameObject.GetComponent<MeshRenderer>().materials = prevColoredMtrDic[tran];
            }

            prevColoredMtrDic.Clear();
        }

        if(modelnames == null || modelnames.Length==0)
        {
            return;
        }
        
        foreach(string modelname in modelnames)
        {
            if(defaultObjMtrDic.ContainsKey(modelname))
            {
                Transform tran = modelroot.transform.FindChildByBuffer(modelname);
                if(tran != null)
                {
                    MeshRenderer mr = tran.GetComponent<MeshRenderer>();
                    prevColoredMtrDic.Add(tran.transform, mr.materials);
                    mr.materials = defaultObjMtrDic[modelname];
                }
            }
        }
    }

    /// <summary>
    /// Applies every stored backup without clearing the table, so it can be called repeatedly.
    /// </summary>
    public void restoreAllMtrs()
    {
        foreach (string name in defaultObjMtrDic.Keys)
        {
            Transform tran = modelroot.transform.FindChildByBuffer(name);
            if (tran != null)
            {
                tran.GetComponent<MeshRenderer>().materials = defaultObjMtrDic[name];
            }
        }
    }

    /// <summary>
    /// Stores the array reference as given and replaces any earlier backup for the same name.
    /// </summary>
    public void backupDefaultMtrs(string name, Material[] mats)
    {
        if(defaultObjMtrDic.ContainsKey(name))
        {
            defaultObjMtrDic[name] = mats;
        }
        else
        {
            defaultObjMtrDic.Add(name, mats);
        }
    }

    /// <summary>
    /// The camera needs a HighlightingRenderer for Highlighter outlines to show, so one is added
    /// the first time. StopAllCoroutines stops a StrokeLoop still running from an earlier call
    /// before the new one starts.
    /// </summary>
    public void StrokeModels(string[] modelnames)
    {
        //先清除前一次发光
        if (strokingobjs.Count > 0)
        {
            clearStroke();
        }

        if (Camera.main.GetComponent<HighlightingSystem.HighlightingRenderer>() == null)
        {
            Camera.main.gameObject.AddComponent<HighlightingSystem.HighlightingRenderer>();
        }

        StopAllCoroutines();
        StartCoroutine(StrokeLoop(modelnames));
    }

    /// <summary>
    /// Waits one frame, then attaches or reuses a Highlighter on each found model, yielding a frame
    /// after every 60 names. With 130 names, it yields after the 60th and the 120th name. Only
    /// after all names are handled are the outlines turned on, either as a tween over the gradient
    /// or as a constant colour faded in over 0.25 seconds.
    /// </summary>
    private IEnumerator StrokeLoop(string[] modelnames)
    {
        int counter = 0;
        yield return null;
        foreach (string name in modelnames)
        {
            Transform tran = modelroot.transform.FindChildByBuffer(name);
            if (tran != null)
            {
                HighlightingSystem.Highlighter h = tran.gameObject.GetComponent<HighlightingSystem.Highlighter>();
                if (h == null)
                {
                    h = tran.gameObject.AddComponent<HighlightingSystem.Highlighter>();
                }
                if (useFlash)
                {
                    h.tweenGradient = gradient;
                    h.tweenDuration = flashDuration;
                }
                else
                {
                    h.constantColor = constantColor;
                }
                strokingobjs.Add(tran.gameObject);
            }
            if((++counter)%60==0)
            {
                yield return null;
            }
        }

        //再进行下一轮开启发光
        foreach (GameObject g in strokingobjs)
        {
            if (g.GetComponent<HighlightingSystem.Highlighter>() != null)
            {
                if (useFlash)
                {
                    g.GetComponent<HighlightingSystem.Highlighter>().TweenStart();
                }
                else
                {
                    g.GetComponent< HighlightingSystem.Highlighter>().ConstantOn(0.25f);
                }
            }
        }
    }

    /// <summary>
    /// Stops each flash and turns each outline off with a 0.25 second fade, matching the fade used
    /// to turn it on.
    /// </summary>
    public void clearStroke()
    {
        foreach (GameObject g in strokingobjs)
        {
            g.GetComponent<HighlightingSystem.Highlighter>().TweenStop();
            g.GetComponent<HighlightingSystem.Highlighter>().ConstantOff(0.25f);
        }
        // Emptying the list means the next StrokeModels call has nothing left to clear.
        strokingobjs.Clear();
    }

    /// <summary>
    /// Puts each saved original array back on the model that still exists, then forgets all of
    /// them.
    /// </summary>
    public void clearHighlight()
    {
        foreach(KeyValuePair<string, Material[]> pair in highlightobjMtrDic)
        {
            Transform tran = SearchObject.FindChild(modelroot.transform, pair.Key);
            if(tran != null)
            {
                tran.GetComponent<MeshRenderer>().materials = pair.Value;
            }
        }

        highlightobjMtrDic.Clear();
    }


    public int n = 2;                //溶解参数                          
    public float scaleX = 1;         //模型缩放X
    public float scaleY = 1;         //模型缩放Y
    public float focusT = 12.6f;      //溶解到聚焦模型需要的时间
    public float clickRange = 0.8f;   //点击模型范围
    public float scaleY2 = -1;        //X光模型缩放Y
    public float alphascale = 40;     //模型透明度缩放
    /// <summary>
    /// Renderers whose name contains this marker are left untouched by both X-ray material passes.
    /// </summary>
    string omit = "#assist#";
    /// <summary>
    /// 进入X光场景材质组替换部分
    /// </summary>
    public void TranspanretModel(string[] modelnames, bool reverse = false)
    {
        // With reverse, every renderer under the root except the listed names and the marked ones
        // gets the "default" X-ray material; without it, only the listed names do. The "default"
        // entry must be present in transparentMaterials. Only the renderer's first material slot
        // is set.
        if (reverse)
        {
            Renderer[] modelrds = modelroot.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < modelrds.Length; i++)
            {
                if (!modelrds[i].name.Contains(omit) && !modelnames.Contains<string>(modelrds[i].name))
                {
                    modelrds[i].material = TrsConfigDic["default"].material;
                }
            }
        }
        else
        {
            foreach (string n in modelnames)
            {
                Transform modeltf = SearchObject.FindChild(modelroot.transform, n);
                if (modeltf != null)
                {
                    modeltf.GetComponent<Renderer>().material = TrsConfigDic["default"].material;
                }
            }
        }
      
    }


    /// <summary>
    ///从X光场景中恢复材质
    /// </summary>

    public void RegainDefaultMaterial(string[] modelnames, bool reverse = false)
    {
        // Mirrors TranspanretModel name for name: the same set of renderers gets back the material
        // that the static model-material table holds for its name.
        if (reverse)
        {
            Renderer[] modelrds = modelroot.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < modelrds.Length; i++)
            {
                if (!modelrds[i].name.Contains(omit) && !modelnames.Contains<string>(modelrds[i].name))
                {

                    modelrds[i].material = StaticDataFileManager.GetStaticModelMaterial().Get(modelrds[i].name);
                }
            }
        }
        else
        {
            foreach (string n in modelnames)
            {
                Transform modeltf = SearchObject.FindChild(modelroot.transform, n);
                if (modeltf != null)
                {
                    Material mat = StaticDataFileManager.GetStaticModelMaterial().Get(n);
                    modeltf.GetComponent<Renderer>().material = mat;
                }
            }
        }

    }

}
