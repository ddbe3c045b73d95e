/*
 * Static undo stack of OperationCommand records shared by the whole program. Callers push a
 * command before changing the scene, then pop or peek it and pass it to restoreCommand.
 * restoreCommand puts backup materials back or re-enables hidden and isolated objects.
 * popOperation and peekOperation return null on an empty stack instead of throwing.
 */
using System.Collections.Generic;
/// <summary>
/// 操作栈用于完成回溯操作
/// </summary>
public class StatBackupManager
{
    static Stack<OperationCommand> m_stack;

    public static Stack<OperationCommand> StatStack
    {
        get
        {
            // Created on first access; every member goes through this property, so they all see
            // the same stack.
            m_stack = m_stack == null ? new Stack<OperationCommand>() : m_stack;
            return m_stack;
        }
    }

    /// <summary>
    /// 保存一个不带 材质副本的操作
    /// </summary>
    public static void saveOperation(OperationType type, UnityEngine.Transform[] target)
    {
        StatStack.Push(new OperationCommand(type, target, null));
    }

    /// <summary>
    /// 保存一个带 材质副本的操作
    /// </summary>
    public static void saveOperation(OperationType type, UnityEngine.Transform[] target, UnityEngine.Material[] mats)
    {
        StatStack.Push(new OperationCommand(type, target, mats));
    }

    public static OperationCommand popOperation()
    {
        if (StatStack.Count == 0)
        {
            return null;
        }

        return StatStack.Pop();
    }

    public static OperationCommand peekOperation()
    {
        if (StatStack.Count == 0)
        {
            return null;
        }

        return StatStack.Peek();
    }

    /// <summary>
    /// 恢复命令
    /// </summary>
    public static void restoreCommand(OperationCommand command)
    {
        // command must not be null; popOperation returns null when the stack is empty, so callers
        // check before restoring.
        OperationType type = command.opType;

        switch (type)
        {
            case OperationType.ChangeMTR:
                foreach (var target in command.changeTargets)
                {
                    // Every target receives the same backup array, so a multi-target command
                    // expects one shared set of materials.
                    target.GetComponent<UnityEngine.Renderer>().materials = command.backupMaterials;
                }
                break;
            case OperationType.ChangeActive:
                //恢复所有的子项正常显示
                foreach (var target in command.changeTargets)
                {
                    // Restoring switches every recorded target on, whatever state it had before
                    // the change.
                    target.gameObject.SetActive(true);
                }
                break;
            case OperationType.Isolate:
                //恢复所有的子项正常显示
                foreach (var target in command.changeTargets)
                {
                    target.gameObject.SetActive(true);
                }
                break;
            // Other operation types leave the scene unchanged.
            default:
                break;
        }
    }
}
