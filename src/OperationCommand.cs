/*
 * Undo record for one scene change: its kind, the transforms it touched and, for material changes,
 * the materials to put back.
 */
using UnityEngine;

/// <summary>
/// 命令对象
/// </summary>
public class OperationCommand
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public OperationType opType;

    /// <summary>
    /// 受影响的transfroms
    /// </summary>
    public Transform[] changeTargets;

    public Material[] backupMaterials;

    public OperationCommand(OperationType type, Transform[] trans, Material[] mats)
    {
        this.opType = type;
        this.changeTargets = trans;
        this.backupMaterials = mats;
    }
}
