/*
 * Loads one deform file for the second body model, then applies it and publishes a completion
 * message. The flow is the same as for the X-ray body: a countdown shared by the load callbacks
 * triggers applyDeform. Before loading, the model's animation state is restored to standard, so
 * the deform is applied to the model in its standard pose. Start must run first to create the list
 * and find the root node.
 */
using UnityEngine;
using System.Collections.Generic;
using Loxodon.Framework.Messaging;
using System.IO;
using System;

public class ApplyRealHumanDeformData : MonoBehaviour, IApplyRealHumanDeformData, IDisposable
{
    /// <summary>
    /// Holds one loader per requested file; startApplyDataLoad fills it and applyDeform clears it
    /// after use.
    /// </summary>
    List<SkeletonMeshChangeVertices> VerticesDatList;
    //小倩采臣人体根节点
    private GameObject modelroot;

    void Start()
    {
        VerticesDatList = new List<SkeletonMeshChangeVertices>();
        modelroot = ContextToolsMain.getModule<IRealHumanModelLoadManager>().getRootNodeObject();
    }

    public void startApplyDataLoad()
    {
        MyLog.log.DebugFormat("开始进行小倩采臣人体的变形处理[ApplyRealHumanDeformData.startApplyDataLoad()]");
        string fileFolder = Path.Combine(Application.persistentDataPath, "DigitalBodyOther", "deform");
        string[] filenames = new string[]{
            "real_1.dat"
        };
        // The countdown starts at 1 here, so the first and only callback applies the deform. The
        // animation state is restored right after this line, before any load starts.
        int filecount = filenames.Length;
        //还原Normal的状态
        AnimatorTools.restoreStandard(modelroot);
        foreach (string filename in filenames)
        {
            string filePath = Path.Combine(fileFolder, filename);
            SkeletonMeshChangeVertices svc = new SkeletonMeshChangeVertices();
            VerticesDatList.Add(svc);
            StartCoroutine(svc.Load(filePath, modelroot.transform, (object o) =>
            {
                MyLog.log.DebugFormat("小倩采臣二进制文件读取完毕! file=" + o);
                // Only the callback that takes the count to zero applies the deform. The log line
                // after this block runs on every callback.
                if (--filecount == 0)
                {
                    applyDeform();
                }
                MyLog.log.DebugFormat("小倩采臣可变人体数据应用完毕! file=" + o);
            }));
        }
    }

    /// <summary>
    /// 执行小倩采臣人体的变形
    /// </summary>
    public void applyDeform()
    {
        // Sets are applied in the order they were added, with progress (i+1)/Count; a single file
        // reports 1 straight away.
        for (int i = 0; i < VerticesDatList.Count; i++)
        {
            ContextToolsMain.getModule<IUI2DManager>().updateProgress(this.GetType().Name, (float)(i + 1) / VerticesDatList.Count);
            VerticesDatList[i].Change();
        }
        // Cleared so that a repeated call does not apply the same data twice.
        VerticesDatList.Clear();
        //变形结束，通知外部
        throwEndMessage();
    }

    void throwEndMessage()
    {
        MessageManager.getInstance().Publish<ApplyRealHumenDeformDataCompleteMessage>(new ApplyRealHumenDeformDataCompleteMessage(this));
    }

    public void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }
}
