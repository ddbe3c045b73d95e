/*
 * Drives the acupoint model. After the load message it loads acupoint data, turns off colliders on
 * meridian objects, and attaches a 3D name label and ScaleFromCameraDistance to each node that has
 * acupoint data. Hits and name searches highlight a point by swapping its materials for copies of
 * one template and send the point's fields to the host. Double hits and searches also move the
 * camera. One highlight is kept in prevousCommand and restored before the next highlight or on a
 * failed hit. Nothing here pushes onto the undo stack.
 */
using UnityEngine;
using Loxodon.Framework.Messaging;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Loxodon.Log;
using DG.Tweening;
using System;

/// <summary>
/// 点击模型设置模型材质高亮，触发界面的切换
/// </summary>
public class ModelControllerZhongYi : IModelController, IDisposable
{
    List<IDisposable> messageHandlers = new List<IDisposable>();

    public static string HighLightMtrRes = "Material/Acua_HighLight";

    /// <summary>
    /// Set by the load message. The hit, search and toggle handlers do nothing before it is true.
    /// </summary>
    bool isModelLoadComplete;
    Transform currentSelection;
    OperationCommand prevousCommand;
    

    public void Dispose()
    {
        foreach (var handler in messageHandlers)
        {
            handler.Dispose();
        }
    }

    public void init()
    {
        isModelLoadComplete = false;

        registMessagers();
    }

    void registMessagers()
    {
        Messenger msgr = MessageManager.getInstance();

        IDisposable hd;
        hd = msgr.Subscribe<ABLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelHitSuccessMessage>(OnModelHitSuccess);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelDoubleHitSuccessMessage>(OnModelDoubleHitSuccess);
        messageHandlers.Add(hd);
        
        hd = msgr.Subscribe<SearchAcupointByNameMessage>(OnSearchAcupointByName);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ToggleJingMaiShowMessage>(OnToggleJingMaiShow);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelHitFailedMessage>(OnModelHitFailed);
        messageHandlers.Add(hd);
    }

    void OnModelDoubleHitSuccess(ModelDoubleHitSuccessMessage message)
    {
        // Turns the point's rotation half a turn about Y and keeps only the resulting yaw,
        // dropping pitch and roll. For example, a point rotated (0,30,0) gives a camera rotation
        // of (0,210,0). The distance 0.8 is nonzero, so it is handled as a focus move.
        Vector3 euler = (message.HitTarget.rotation * Quaternion.Euler(0, 180, 0)).eulerAngles;
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, message.Position, 0.8f, Quaternion.Euler(0,euler.y,0), false));
    }

    void OnModelLoadComplete(ABLoadCompleteMessage message)
    {
        MyLog.log.DebugFormat("OnModelLoadComplete called!");

        isModelLoadComplete = true;
        // Acupoint data must be loaded before InitModelStat, which reads JingMaidataDic and,
        // through OnEachNodeDo, AcudataDic.
        AcuPointDataTools.Instance.init();
        InitModelStat();
    }

    /// <summary>
    /// Runs once for each node visited by ZhongYiNodeTools. Only nodes whose name is a key in
    /// AcudataDic get a label, which is named after the node plus _chname and parented under it.
    /// </summary>
    void OnEachNodeDo(Transform trans)
    {
        Dictionary<string, AcuPointData> data = AcuPointDataTools.Instance.AcudataDic;
        if (data.ContainsKey(trans.name))
        {
            GameObject textObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefeb/UI/3D/AcuName3DUI"),trans);

            textObj.name = trans.name + "_chname";
            
            textObj.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = data[trans.name].sm_ch_name;
            MyLog.log.DebugFormat("获取到的穴位名称:{0},节点名称:{1}", data[trans.name].sm_ch_name, trans.name);

            trans.gameObject.AddComponent<ScaleFromCameraDistance>();
        }
    }

    void OnModelHitFailed(ModelHitFailedMessage message)
    {
        MyLog.log.DebugFormat("OnModelHitFailed called!");

        if (prevousCommand != null)
        {
            StatBackupManager.restoreCommand(prevousCommand);
        }
        // Clearing the record after restoring it stops a later highlight from restoring the same
        // materials a second time.
        prevousCommand = null;
        currentSelection = null;
    }

    void InitModelStat()
    {
        Dictionary<string, AcuPointData> jingMaiData = AcuPointDataTools.Instance.JingMaidataDic;

        foreach (string key in jingMaiData.Keys)
        {
            AcuPointData data = jingMaiData[key];
            GameObject target = GameObject.Find(key);
            // Colliders of meridian objects found by name are switched off. Keys that have no
            // active object, or whose object has no collider, are skipped.
            if (target != null && target.GetComponent<Collider>() != null)
            {
                target.GetComponent<Collider>().enabled = false;
            }
        }

        ZhongYiNodeTools.doActionForEachNode(OnEachNodeDo);
    }

    void OnModelHitSuccess(ModelHitSuccessMessage message)
    {
        MyLog.log.DebugFormat("OnModelHitSuccess called! message={0}", message.HitTarget.name);

        if (isModelLoadComplete)
        {
            currentSelection = message.HitTarget;
            highlightTarget(message.HitTarget);

            AcuPointData data = AcuPointDataTools.Instance.getAcuPointData(message.HitTarget.name);

            ToPrimaryAPI.SendZhongYiPediaInfo(data.iso_code, data.noun_name, data.sm_ch_name, data.position, data.cure, data.handle);
        }
    }

    void OnToggleJingMaiShow(ToggleJingMaiShowMessage message)
    {
        MyLog.log.DebugFormat("OnToggleJingMaiShow called! message={0}", message);

        if (isModelLoadComplete)
        {
            Dictionary<string, AcuPointData> jingMaiData = AcuPointDataTools.Instance.JingMaidataDic;
            foreach (string key in jingMaiData.Keys)
            {
                AcuPointData data = jingMaiData[key];
                GameObject target = GameObject.Find(key);
                if (target != null)
                {
                    // Flips each meridian's renderer, so two calls bring back the original
                    // visibility. Only visibility changes; the colliders stay off.
                    target.GetComponent<Renderer>().enabled = !target.GetComponent<Renderer>().enabled;
                    MyLog.log.ErrorFormat("经脉流向切换显示成功{0}", target.name);
                }
                else
                {
                    MyLog.log.ErrorFormat("经脉名称找不到{0}", key);
                }
            }
        }
    }

    void OnSearchAcupointByName(SearchAcupointByNameMessage message)
    {
        MyLog.log.DebugFormat("OnSearchAcupointByName called! message={0}", message.m_acuname);

        if (isModelLoadComplete)
        {
            AcuPointData data = AcuPointDataTools.Instance.getAcuPointData(message.m_acuname);
            // Find returns only an active object with that exact name. If none is found, the
            // earlier selection stays, and the camera below moves to it.
            GameObject target = GameObject.Find(message.m_acuname);
            if(target != null)
            {
                currentSelection = target.transform;
                highlightTarget(currentSelection);
            }
            

            ToPrimaryAPI.SendZhongYiPediaInfo(data.iso_code, data.noun_name, data.sm_ch_name, data.position, data.cure, data.handle);
            if (currentSelection != null)
            {
                Vector3 euler = (currentSelection.rotation * Quaternion.Euler(0, 180, 0)).eulerAngles;
                MessageManager.getInstance().Publish(new MoveCameraMessage(this, currentSelection.position,1, Quaternion.Euler(0, euler.y, 0), false));
            }

        }
    }

    void highlightTarget(Transform target)
    {
        Renderer ren = target.GetComponent<Renderer>();
        if (ren == null)
        {
            MyLog.log.Debug("选择的对象没有Render组件！");
            return;
        }

        if (prevousCommand != null)
        {
            StatBackupManager.restoreCommand(prevousCommand);
        }

        MyLog.log.Debug("改变目标的材质为高亮：" + target.name);

        Material[] prevMtrs;

        // Every material slot is replaced, so a part with several materials shows the template in
        // all of them. prevMtrs backs the undo record.
        ren.materials = makeTemplateMaterial(target, HighLightMtrRes, out prevMtrs);
        prevousCommand = new OperationCommand(OperationType.ChangeMTR, new Transform[] { target }, prevMtrs);
    }

    /// <summary>
    /// Reads Renderer.materials, which returns instance copies, and builds one new Material per
    /// slot from the template. The template asset itself is never modified, and it is loaded again
    /// on each call. The target must have a Renderer; highlightTarget checks for one before
    /// calling.
    /// </summary>
    public static Material[] makeTemplateMaterial(Transform target, string templateMtr, out Material[] prevMtrs)
    {
        prevMtrs = target.GetComponent<Renderer>().materials;
        Material[] newmtrs = new Material[prevMtrs.Length];
        Material template = Resources.Load<Material>(templateMtr);
        for (int i = 0; i < prevMtrs.Length; i++)
        {
            newmtrs[i] = new Material(template);
        }

        return newmtrs;
    }
}
