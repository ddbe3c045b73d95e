using Loxodon.Framework.Messaging;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Enlarges the object by 1.5 while pressed and divides the scale back on release. On release it
/// also publishes ModelHitSuccessMessage with the object's transform.
/// </summary>
public class UI3DPointEventHandler : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = transform.localScale * 1.5f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = transform.localScale / 1.5f;
        MessageManager.getInstance().Publish(new ModelHitSuccessMessage(this, transform));
    }
}
