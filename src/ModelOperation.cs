/*
 * Turns screen click messages into 3D object selection messages. After init subscribes to
 * single-click-release and double-click messages through MessageManager, each click casts a camera
 * ray from its screen position. A single click publishes a hit-success message with the hit
 * transform, or a hit-failed message on a miss. A double click publishes only on a hit, carrying
 * the hit point, a facing rotation and the transform. Dispose releases the subscriptions and
 * destroys the host GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 功能：
/// 输入：触控状态接收发布器(点击/双击)
/// 
/// 输出：物体选取/重定向发布器
/// 
/// </summary>
public class ModelOperation : MonoBehaviour, IModelOperation, IDisposable
{
    /// <summary>
    /// Subscription handles from registMessagers, kept so Dispose can unsubscribe both handlers
    /// before the object is destroyed.
    /// </summary>
    private List<IDisposable> messageHandlers = new List<IDisposable>();
    /// <summary>
    /// Reuses an existing ModelOperation on the node when there is one, so calling twice for one
    /// node yields a single component; a null node gets a new GameObject.
    /// </summary>
    public static ModelOperation create(GameObject node=null)
    {
        if (node == null)
        {
            node = new GameObject("ModelOperation");
        }
        if (node.GetComponent<ModelOperation>() == null)
        {
            return node.AddComponent<ModelOperation>();
        }
        return node.GetComponent<ModelOperation>();
    }

    void IDisposable.Dispose()
    {
        foreach(var handler in messageHandlers)
        {
            handler.Dispose();
        }
        Destroy(this.gameObject);
    }

    void IModelOperation.init()
    {
        MyLog.log.DebugFormat("初始化{0}", "ModelOperation");

        registMessagers();
    }




    void Update()
    {
    }

    private void CastRayToModel(Vector3 pos,Action<object> OnRaycastHit, Action OnRaycastHitFail = null)
    {
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            //只要有ui被点击，就不进行3d模型检测，这样忽略右侧菜单栏的遮挡
            return;
        }
        //对场景内物体进行点击
        Ray myRay = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(myRay, out hit))
        {
            Debug.DrawLine(myRay.origin, hit.point);

            if (OnRaycastHit != null)
            {
                OnRaycastHit(hit);
            }
        }
        else
        {
            if (OnRaycastHitFail != null)
            {
                OnRaycastHitFail();
            }
        }
    }

    public void doRayHitResult_Single(object obj)
    {
        MyLog.log.DebugFormat("选中物体成功:物体={0}", ((RaycastHit)obj).transform.name);
        MessageManager.getInstance().Publish(new ModelHitSuccessMessage(this, ((RaycastHit)obj).transform));
    }

    public void doRayHitFailed_Single()
    {
        MessageManager.getInstance().Publish(new ModelHitFailedMessage(this));
    }

    public void doRayHitResult_Double(object obj)
    {
        RaycastHit hit = (RaycastHit)obj;
        // Yaw is the surface normal's yaw plus 180, with pitch and roll zeroed, so the rotation
        // faces into the surface: a normal along +Z (yaw 0) gives yaw 180.
        MessageManager.getInstance().Publish(new ModelDoubleHitSuccessMessage(this, hit.point, 1f, Quaternion.Euler(0, Quaternion.LookRotation(hit.normal).eulerAngles.y + 180f, 0),hit.transform));
    }



    void registMessagers()
    {
        var messager = MessageManager.getInstance();

        IDisposable handler = messager.Subscribe<ScreenClickReleaseMessage>(OnScreenClicked);
        messageHandlers.Add(handler);

        handler = messager.Subscribe<ScreenDoubleClickMessage>(OnScreenDoubleClicked);
        messageHandlers.Add(handler);
    }

    void OnScreenClicked(ScreenClickReleaseMessage message)
    {
        CastRayToModel(message.Position,doRayHitResult_Single, doRayHitFailed_Single);
    }

    void OnScreenDoubleClicked(ScreenDoubleClickMessage message)
    {
        // No failure callback is passed here, so a double click that misses publishes nothing.
        CastRayToModel(message.Position, doRayHitResult_Double);
    }
}
