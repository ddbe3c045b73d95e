/*
 * Publishes a SliderHandlePointerEventMessage on the default messenger when the pointer goes down
 * and again when it goes up. The up message sets isRelease to true.
 */
using Loxodon.Framework.Messaging;
using Loxodon.Log;
using UnityEngine;
using UnityEngine.EventSystems;

public class SliderOnPointerHandler : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        MyLog.log.DebugFormat("滑动条按下了：{0}", eventData.selectedObject);
        // The target is eventData.selectedObject, the currently selected object, rather than the
        // object under the pointer.
        MessageManager.getInstance().Publish(new SliderHandlePointerEventMessage(this, eventData.selectedObject));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MyLog.log.DebugFormat("滑动条松手了：{0}", eventData.selectedObject);
        MessageManager.getInstance().Publish(new SliderHandlePointerEventMessage(this, eventData.selectedObject, true));
    }
}
