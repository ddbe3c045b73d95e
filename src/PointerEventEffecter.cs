using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press effect: the target shrinks a little while the pointer is down on this object.
/// </summary>
public class PointerEventEffecter : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject target;
    public float pressScale = 0.9f;
    Vector3 normalScale;

    public void OnPointerDown(PointerEventData eventData)
    {
        normalScale = target.transform.localScale;
        target.transform.localScale = normalScale * pressScale;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        target.transform.localScale = normalScale;
    }
}
