/*
 * Loads eight fixed deform data files from the persistent deform folder, starting one coroutine
 * per file against the root node of the model. All load callbacks share one countdown, so only the
 * last callback runs the work that follows. That work applies every loaded set in list order, runs
 * final work on the entries in the static special list, and publishes a completion message. Start
 * must have run first, because it creates the list and looks up the root node.
 */
using UnityEngine;
using System.Collections.Generic;
using Loxodon.Framework.Messaging;
using System.IO;
using System;

public class ApplyDeformDataToModel : MonoBehaviour, IApplyDeformDataToModel, IDisposable
{
    /// <summary>
    /// One loader per requested file, in file order. startApplyDataLoad fills it and applyDeform
    /// empties it, so each run starts from an empty list.
    /// </summary>
    List<StaticMeshChangeVertices> VerticesDatList;
    //X光人体根节点
    private GameObject modelroot;

    void Start()
    {
        VerticesDatList = new List<StaticMeshChangeVertices>();
        modelroot = ContextToolsMain.getModule<IIndividualModelManagerNew>().getRootNodeObject();
    }

    public void startApplyDataLoad()
    {
        // Files load concurrently as coroutines, so callbacks can arrive in any order; only the
        // count of finished loads matters.
        MyLog.log.DebugFormat("开始进行X光人体的变形处理[ApplyDeformDataToModel.startApplyDataLoad()]");
        string fileFolder = Path.Combine(Application.persistentDataPath, "DigitalBodyOther", "deform");
        string[] filenames = new string[]{
            "individual_1.dat","individual_2.dat","individual_3.dat","individual_4.dat","individual_5.dat","individual_6.dat","individual_7.dat","individual_8.dat"
        };
        int filecount = filenames.Length;
        // The static list is emptied before any load starts, so the final loop sees only entries
        // gathered after this point and not those from an earlier run.
        StaticMeshChangeVertices.specialWorkList.Clear();
        foreach (string filename in filenames)
        {
            string filePath = Path.Combine(fileFolder, filename);
            StaticMeshChangeVertices svc = new StaticMeshChangeVertices();
            VerticesDatList.Add(svc);
            StartCoroutine(svc.Load(filePath, modelroot.transform, (object o) =>
            {
                MyLog.log.DebugFormat("X光人体可变人体文件读取完毕! file=" + o);
                // Progress is computed before the decrement. With 8 files the first callback
                // reports (8-8)/8 = 0 and the eighth reports 7/8; the value 1 is set only after
                // the deform has been applied.
                ContextToolsMain.getModule<IUI2DManager>().updateBackgroundProgress(this.GetType().Name, (float)(filenames.Length - filecount) / filenames.Length);
                // filecount is captured by every callback. Only the callback that brings it to
                // zero applies the deform, so applyDeform runs only after all eight loads have
                // called back.
                if (--filecount == 0)
                {
                    applyDeform();
                    foreach (var model in StaticMeshChangeVertices.specialWorkList)
                    {
                        model.doFinalWork();
                    }
                    ContextToolsMain.getModule<IUI2DManager>().updateBackgroundProgress(this.GetType().Name, 1f);
                    MyLog.log.DebugFormat("X光人体可变人体文件应用完毕! file=" + o);
                }
            }));
        }
    }

    /// <summary>
    /// 执行X光人体的变形
    /// </summary>
    public void applyDeform()
    {
        // Reports (i+1)/Count before each change. With 8 sets that gives 0.125, 0.25 and so on up
        // to 1.
        for (int i = 0; i < VerticesDatList.Count; i++)
        {
            ContextToolsMain.getModule<IUI2DManager>().updateProgress(this.GetType().Name, (float)(i + 1) / VerticesDatList.Count);
            VerticesDatList[i].Change();
        }
        // Emptying the list keeps a second applyDeform or a later run from changing the model
        // again with the same sets.
        VerticesDatList.Clear();
        //变形结束，通知外部
        throwEndMessage();
    }

    void throwEndMessage()
    {
        MessageManager.getInstance().Publish<ApplyDeformDataCompleteMessage>(new ApplyDeformDataCompleteMessage(this));
    }

    public void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }
}
