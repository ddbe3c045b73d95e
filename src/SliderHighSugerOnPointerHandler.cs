/*
 * Turns pointer presses and releases on the glucose slider into SliderHandlePointerEventMessage on
 * the GaoXueTang messenger, which HighSugerUI2DManager forwards to the bar. The isRelease flag is
 * false on press and true on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SliderHighSugerOnPointerHandler : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        MyLog.log.DebugFormat("滑动条按下了：{0}", eventData.selectedObject);
        MessageManager.getInstance(MessagerType.GaoXueTang).Publish(new SliderHandlePointerEventMessage(this, eventData.selectedObject, false));
}

    public void OnPointerUp(PointerEventData eventData)
    {
        MyLog.log.DebugFormat("滑动条松手了：{0}", eventData.selectedObject);
        MessageManager.getInstance(MessagerType.GaoXueTang).Publish(new SliderHandlePointerEventMessage(this, eventData.selectedObject,true));
    }
}
