/*
 * Applies user actions to a loaded anatomy model by listening on the shared messenger. Clicks
 * highlight a part and send its info to the host. Hide, isolate and transparent requests change
 * parts and push undo records onto StatBackupManager. Two fields link the handlers:
 * currentSelection, the last part that was hit or searched, and prevousCommand, a pending record
 * of the highlight that is restored before a new highlight, on a failed hit and on step back. init
 * must run before messages arrive, because it loads the materials the handlers use.
 */
using UnityEngine;
using Loxodon.Framework.Messaging;
using System.Collections.Generic;
using DG.Tweening;

using Loxodon.Log;
using System;

public class ModelController : IModelController,  IDisposable
{
    /// <summary>
    /// Holds the subscription tokens from registMessagers. Dispose releases them but does not clear
    /// the list.
    /// </summary>
    List<IDisposable> messageHandlers = new List<IDisposable>();

    /// <summary>
    /// Parts currently drawn with the transparent material. It is filled in
    /// OnTransparentTargetModel, trimmed on that toggle and on a step back of a ChangeMTR record,
    /// and cleared on reset. highlightTarget reads it to pick the highlight material.
    /// </summary>
    List<Transform> TransparentTrsList = new List<Transform>();

    public static string HighLightMtrRes = "Material/Click_HighLight";

    public static string TransparentMtrRes = "Material/Click_Transparent";

    public static string Unuse_TransparentRes = "Material/Unuse_Transparent";

    public static string HighLight_TransparentRes = "Material/HighLight_Transparent";

    private Material HighLightMtr;

    private Material TransparentMtr;

    private Material Unuse_Transparent;

    private Material HighLight_Transparent;

    /// <summary>
    /// Stays false until ABLoadCompleteMessage arrives. Only OnModelHitSuccess checks it, so hits
    /// before loading ends are ignored.
    /// </summary>
    bool isModelLoadComplete;
    Transform currentSelection;
    /// <summary>
    /// Highlight undo record kept outside the StatBackupManager stack, so popping the stack never
    /// removes it. It is restored before it is replaced or cleared.
    /// </summary>
    OperationCommand prevousCommand;
    AtlasInfo atlasData;

    public void init()
    {
        isModelLoadComplete = false;

        HighLightMtr = Resources.Load<Material>(HighLightMtrRes);

        TransparentMtr = Resources.Load<Material>(TransparentMtrRes);

        Unuse_Transparent = Resources.Load<Material>(Unuse_TransparentRes);

        HighLight_Transparent = Resources.Load<Material>(HighLight_TransparentRes);

        registMessagers();
    }

    /// <summary>
    /// Implemented explicitly, so callers can reach it only through an IDisposable reference.
    /// </summary>
    void IDisposable.Dispose()
    {
        foreach (var handler in messageHandlers)
        {
            handler.Dispose();
        }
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

        hd = msgr.Subscribe<ModelHitFailedMessage>(OnModelHitFailed);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<HideSelectModelMessage>(OnHideTargetModel);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<IsolateSelectModelMessage>(OnIsolateTargetModel);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<TransparentSelectModelMessage>(OnTransparentTargetModel);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelStatBackMessage>(OnModelStatBack);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelStatResetMessage>(OnModelStatReset);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelShowBySystemLevelMessage>(OnModelShowBySystemLevel);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<ModelShowByPartMessage>(OnModelShowByPart);
        messageHandlers.Add(hd);

        hd = msgr.Subscribe<SearchConretePartMessage>(OnSearchConcretePart);
        messageHandlers.Add(hd);
    }

    void OnModelDoubleHitSuccess(ModelDoubleHitSuccessMessage message)
    {
        // Only forwards the hit's camera target as a move message. The selection and the highlight
        // are left unchanged.
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, message.Position, message.NewDistance, message.Rotation, false));
    }

    void OnModelLoadComplete(ABLoadCompleteMessage message)
    {
        MyLog.log.DebugFormat("OnModelLoadComplete called!");

        isModelLoadComplete = true;

        // Part data is initialised only once loading completes. getMeshProperty and
        // getTransformExcept in the later handlers read it.
        NodeTools.Instance.initAllData();
    }

    void OnModelHitSuccess(ModelHitSuccessMessage message)
    {
        MyLog.log.DebugFormat("OnModelHitSuccess called! message={0}", message.HitTarget.name);

        if (isModelLoadComplete)
        {
            // The selection is set before highlighting so that the hide, isolate and transparent
            // handlers act on this part.
            currentSelection = message.HitTarget;
            highlightTarget(message.HitTarget);

            MeshProperties meshproperty = NodeTools.Instance.getMeshProperty(currentSelection.name);

            ToPrimaryAPI.SendPediaInfo(meshproperty.name, meshproperty.ChineseName, meshproperty.EnglishName, meshproperty.introduce);
        }
    }

    void OnModelHitFailed(ModelHitFailedMessage message)
    {
        MyLog.log.DebugFormat("OnModelHitFailed called!");

        // Puts back the highlighted part's earlier materials, then drops both the record and the
        // selection. Hide, isolate and transparent then do nothing until another hit.
        if (prevousCommand != null)
        {
            StatBackupManager.restoreCommand(prevousCommand);
        }
        prevousCommand = null;
        currentSelection = null;
    }

    void OnHideTargetModel(HideSelectModelMessage message)
    {
        MyLog.log.DebugFormat("OnHideTargetModel called! message={0}", message);

        if (currentSelection == null)
        {
            return;
        }

        OperationCommand opCmd = StatBackupManager.peekOperation();
        // Hide works as a toggle. If the top undo record is a ChangeActive on this same part, that
        // record is popped and restored instead of a new one being pushed.
        if (opCmd != null && opCmd.opType == OperationType.ChangeActive && opCmd.changeTargets[0] == currentSelection)
        {
            StatBackupManager.restoreCommand(StatBackupManager.popOperation());
            return;
        }

        // The pushed record names this part, so a later step back or this toggle can restore it.
        StatBackupManager.saveOperation(OperationType.ChangeActive, new Transform[] { currentSelection });
        currentSelection.gameObject.SetActive(false);
    }

    void OnIsolateTargetModel(IsolateSelectModelMessage message)
    {
        MyLog.log.DebugFormat("OnIsolateTargetModel called! message={0}", message);

        if (currentSelection == null)
        {
            return;
        }

        OperationCommand opCmd = StatBackupManager.peekOperation();
        // Unlike hide and transparent, any Isolate record on top toggles back, whichever part was
        // selected when it was pushed. This includes a record pushed by a search.
        if (opCmd != null && opCmd.opType == OperationType.Isolate)
        {
            StatBackupManager.restoreCommand(StatBackupManager.popOperation());
            return;
        }

        // The selection is reactivated first in case it was hidden earlier. Then every other part
        // returned by getTransformExcept is recorded and deactivated.
        currentSelection.gameObject.SetActive(true);

        Transform[] changeTargets = NodeTools.Instance.getTransformExcept(currentSelection);

        StatBackupManager.saveOperation(OperationType.Isolate, changeTargets);

        foreach (Transform node in changeTargets)
        {
            node.gameObject.SetActive(false);
        }
    }

    void OnTransparentTargetModel(TransparentSelectModelMessage message)
    {
        MyLog.log.DebugFormat("OnTransparentTargetModel called! message={0}", message);

        if (currentSelection == null)
        {
            return;
        }

        OperationCommand opCmd = StatBackupManager.peekOperation();
        // Same toggle rule as hide: undo only when the top record is a material change on this
        // same part.
        if (opCmd != null && opCmd.opType == OperationType.ChangeMTR && opCmd.changeTargets[0] == currentSelection)
        {
            StatBackupManager.restoreCommand(StatBackupManager.popOperation());
        
            if (TransparentTrsList.Contains(currentSelection))
            {
                TransparentTrsList.Remove(currentSelection);
            }
        }
        else
        {
            MyLog.log.Debug("改变目标的材质为透明：" + currentSelection.name);

            Material[] prevMtrs;
            // Materials are replaced on the selection, which may still carry the highlight;
            // prevMtrs are the part's default materials, so undo does not bring the highlight back.
            currentSelection.GetComponent<Renderer>().materials = MaterialTools.copyMaterialWithTex(currentSelection, TransparentMtr, out prevMtrs, false, true);
            StatBackupManager.saveOperation(OperationType.ChangeMTR, new Transform[] { currentSelection }, prevMtrs);

            // The Contains check keeps at most one entry per part.
            if (!TransparentTrsList.Contains(currentSelection))
            {
                TransparentTrsList.Add(currentSelection);
            }
        }

        // Without this, the next highlight would restore this part's pre-highlight materials and
        // wipe out the transparency just applied or undone.
        prevousCommand = null;
    }

    void OnModelStatBack(ModelStatBackMessage message)
    {
        MyLog.log.DebugFormat("OnModelStatBack called! message={0}", message);

        // Any pending highlight is restored first so that its materials do not survive the undo.
        // prevousCommand then briefly holds the popped record and is cleared afterwards, so no
        // highlight record stays pending.
        if (StatBackupManager.peekOperation() != null)
        {
            if (prevousCommand != null)
            {
                StatBackupManager.restoreCommand(prevousCommand);
            }
            prevousCommand = StatBackupManager.popOperation();

            StatBackupManager.restoreCommand(prevousCommand);
            RemoveTransparentTrsList(prevousCommand);
            prevousCommand = null;
        }
    }

    /// <summary>
    /// Only ChangeMTR records take parts out of the transparent list. A step back of a hide or
    /// isolate leaves the list unchanged.
    /// </summary>
    private void RemoveTransparentTrsList(OperationCommand command)
    {
        for (int i = 0; i < command.changeTargets.Length; i++)
        {
            if (TransparentTrsList.Contains(command.changeTargets[i]))
            {
                if(command.opType == OperationType.ChangeMTR)
                {
                    TransparentTrsList.Remove(command.changeTargets[i]);
                }
            }
        }
    }

    void OnModelStatReset(ModelStatResetMessage message)
    {
        MyLog.log.DebugFormat("OnModelStatReset called! message={0}", message);

        // Reset rebuilds state from NodeTools rather than from the undo stack. Every part gets its
        // default materials and is activated. Then the stack, selection, highlight record and
        // transparent list are all cleared, and the camera is sent a reset message.
        foreach (MeshProperties mp in NodeTools.Instance.MeshNodeBuffer.Values)
        {
            mp.trans.GetComponent<Renderer>().materials = mp.defaultMtrs;
            mp.trans.gameObject.SetActive(true);
        }

        prevousCommand = null;
        currentSelection = null;
        StatBackupManager.StatStack.Clear();
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, true));
        TransparentTrsList.Clear();
    }

    void OnSearchConcretePart(SearchConretePartMessage message)
    {
        MyLog.log.DebugFormat("OnSearchConcretePart called! message={0}", message);

        // The part is chosen by name instead of by click. The isolate below is pushed without the
        // toggle check that OnIsolateTargetModel uses, and any pending highlight record is left in
        // place.
        MeshProperties meshproperty = NodeTools.Instance.getMeshProperty(message.m_searchname);
        currentSelection = meshproperty.trans;

        currentSelection.gameObject.SetActive(true);

        Transform[] changeTargets = NodeTools.Instance.getTransformExcept(currentSelection);

        StatBackupManager.saveOperation(OperationType.Isolate, changeTargets);

        foreach (Transform node in changeTargets)
        {
            node.gameObject.SetActive(false);
        }

        MessageManager.getInstance().Publish(new MoveCameraMessage(this, currentSelection.position, 2, Quaternion.identity, false));
    }

    void OnModelShowBySystemLevel(ModelShowBySystemLevelMessage message)
    {
        MyLog.log.DebugFormat("OnModelShowBySystemLevel called! message={0}", message);

        // The first callback deactivates and the second activates. NodeTools decides which
        // transforms each callback receives, and no undo record is pushed.
        NodeTools.Instance.selectModelBiggerSystemLevel(message.m_system, message.m_level, 
            tb => { tb.gameObject.SetActive(false); }, ts => { ts.gameObject.SetActive(true); });
    }

    void OnModelShowByPart(ModelShowByPartMessage message)
    {
        MyLog.log.DebugFormat("OnModelShowByPart called! message={0}", message);

        // The callbacks are the reverse of OnModelShowBySystemLevel: the first activates and the
        // second deactivates. No undo record is pushed here either.
        NodeTools.Instance.selectModelByPart(message.m_part, 
            tb => { tb.gameObject.SetActive(true); }, ts => { ts.gameObject.SetActive(false); });
    }

    void highlightTarget(Transform target)
    {
        Renderer ren = target.GetComponent<Renderer>();

        if (ren == null)
        {
            MyLog.log.Debug("选择的对象没有Render组件！");
            return;
        }

        // Undoing the previous highlight first keeps at most one part highlighted. When the same
        // part is hit twice, its materials are restored before being copied again.
        if(prevousCommand != null)
        {
            StatBackupManager.restoreCommand(prevousCommand);
        }

        MyLog.log.Debug("改变目标的材质为高亮：" + target.name);

        Material[] prevMtrs;

        // A part in the transparent list gets the transparent highlight template and any other
        // part gets the plain one. Either way, the record built from prevMtrs is what the next
        // restore puts back.
        if (TransparentTrsList.Contains(target))
        {
            ren.materials = MaterialTools.copyMaterialWithTex(target, HighLight_Transparent, out prevMtrs, true, true);
            prevousCommand = new OperationCommand(OperationType.ChangeMTR, new Transform[] { target }, prevMtrs);
        }
        else
        {
            ren.materials = MaterialTools.copyMaterialWithTex(target, HighLightMtr, out prevMtrs, true, true);
            prevousCommand = new OperationCommand(OperationType.ChangeMTR, new Transform[] { target }, prevMtrs);
        }
    }

}
